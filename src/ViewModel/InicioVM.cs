/*
 * Startup view model whose constructor starts two checks without awaiting them, so they run side
 * by side. One compares the installed version and build with those the API lists for this OS and
 * alerts on no match. The other waits two seconds, refreshes data, then opens the main shell or
 * the login view from the stored access flag.
 */
using App_Movil.Setting.ApiModel.Response;
using App_Movil.View;
using Microsoft.Maui.Controls;

namespace App_Movil.ViewModel
{
    public class InicioVM : BaseVM
    {
        public InicioVM( INavigation _Navigation)
        {
            this.Navigation = _Navigation;
            ValidarVersion();
            ValidarSession();
        }
        private async void ValidarVersion()
        {
            List<ResponseVersion> ListVersion = await ApiFuncion.HomeVersion(BaseVM.OsName);
            if(ListVersion.Count > 0)
            {
                if(!ListVersion.Where(vr => vr.VERSION == BaseVM.OsVersion && vr.BUILD == int.Parse(BaseVM.OSAppBundle)).Any())
                {
                    await BaseVM.DisplayAlert("BRINEBEX", "Parece que no cuentas con la versión actual, actualize su app.", "Ok");
                }
            }
        }
        private async void ValidarSession()
        {
            await Task.Delay(2000);
            await ApiFuncion.Datos();
            // Only the exact string "1" opens the shell; "0", empty or any other value leads to
            // login.
            if(ApiFuncion.FuncionesSQLite.GetPropiedad("Acceso") == "1")
            {
                BaseVM.SetWindow(new AppShell());
            } else
            {
                BaseVM.SetWindow(new LoginView());
            }
        }
    }
}
