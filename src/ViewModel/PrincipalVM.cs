/*
 * Main screen view model that loads the user's name and role from the SQLite property store and
 * asks for camera permission. It exposes commands for logout and for opening the sellers, chips
 * and user screens. The role sets both the role label and whether the sellers option shows. Logout
 * clears the stored token and access flag, the same flag InicioVM reads at startup to choose
 * between shell and login.
 */
using System.Windows.Input;
using NorreLia.View;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using App_Movil.Popup;
using App_Movil.View;
using Microsoft.Maui.Animations;
using App_Movil.SQLite.Model;

namespace App_Movil.ViewModel
{
    public class PrincipalVM : BaseVM
    {
        private string _Nombre = string.Empty;
        private string _RolNombre = string.Empty;
        private bool _IsVisibleVendedores;
        public string Nombre
        {
            get { return _Nombre; }
            set
            {
                if (value != _Nombre)
                {
                    _Nombre = value;
                    OnPropertyChanged(nameof(Nombre));
                }
            }
        }
        public string RolNombre
        {
            get { return _RolNombre; }
            set
            {
                if (value != _RolNombre)
                {
                    _RolNombre = value;
                    OnPropertyChanged(nameof(RolNombre));
                }
            }
        }
        public bool IsVisibleVendedores
        {
            get { return _IsVisibleVendedores; }
            set
            {
                if (value != _IsVisibleVendedores)
                {
                    _IsVisibleVendedores = value;
                    OnPropertyChanged(nameof(IsVisibleVendedores));
                }
            }
        }
        public PrincipalVM( INavigation _Navigation)
        {
            this.Navigation = _Navigation;
            // Datos runs synchronously and fills the labels before the constructor returns.
            // ComprobarCamara is async and not awaited, so construction finishes while the
            // permission check is still pending.
            Datos();
            ComprobarCamara();
        }
        private void Datos()
        {
            this.Nombre = ApiFuncion.FuncionesSQLite.GetPropiedad("Usuario");
            // IdRol "4" maps to Supervisor and shows the sellers entry; any other value, including
            // empty, gives Vendedor and hides it.
            this.RolNombre = ApiFuncion.FuncionesSQLite.GetPropiedad("IdRol") == "4" ? "Supervisor" : "Vendedor";
            this.IsVisibleVendedores = ApiFuncion.FuncionesSQLite.GetPropiedad("IdRol") == "4";

        }
        private static async void ComprobarCamara()
        {
            PermissionStatus Status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            // The explanation alert is awaited first, so the system permission prompt appears only
            // after the user dismisses it; when permission is already granted, nothing is shown.
            if(Status != PermissionStatus.Granted)
            {
                await BaseVM.DisplayAlert("BRINEBEX", "BRINEBEX móvil necesita acceso a la cámara para escanear códigos de barras y ofrecer una mejor experiencia de compra.", "Ok");
                await Permissions.RequestAsync<Permissions.Camera>();
            }
        }
        /// <summary>
        /// Confirm is true only when the user taps Cerrar; Cancelar leaves the stored session
        /// untouched.
        /// </summary>
        public ICommand CommandLogOut 
        { 
            get
            {
                return new Command(async () =>
                {
                    bool Confirm = await BaseVM.DisplayAlert("BRINEBEX", "¿Estas seguro de salir de tu cuenta?", "Cerrar", "Cancelar");
                    if (Confirm)
                    {
                        // Clearing the token and setting Acceso to "0" means the next startup
                        // check sends the user to login.
                        ApiFuncion.FuncionesSQLite.SetUpPropiedad(new AppPropiedad { Propiedad = "Token Acceso", Valor = string.Empty});
                        ApiFuncion.FuncionesSQLite.SetUpPropiedad(new AppPropiedad { Propiedad = "Acceso", Valor = "0"});
                        BaseVM.SetWindow(new LoginView());
                    }

                });
            } 
        }
        public ICommand CommandVerVendedores
        {
            get
            {
                return new Command(async () =>
                {
                    // The navigating commands do nothing when no INavigation was passed in.
                    if(Navigation != null)
                    {
                        await Navigation.PushAsync(new VendedoresView());
                    }
                });
            }
        }
        public ICommand CommandVerChips
        {
            get
            {
                return new Command(() =>
                {
                    if(Navigation != null)
                    {
                        // Both chip commands open the same popup, differing only in the list name
                        // passed with the navigation, "Asignados" or "Vendidos".
                        ChipsPopup CPopup = new ChipsPopup(Navigation, "Asignados");
                        BaseVM.ShowPop(CPopup);
                    }
                });
            }
        }
        public ICommand CommandVerChipsVendidos
        {
            get
            {
                return new Command(() =>
                {
                    if (Navigation != null)
                    {
                        ChipsPopup CPopup = new ChipsPopup(Navigation, "Vendidos");
                        BaseVM.ShowPop(CPopup);
                    }
                });
            }
        }
        public ICommand CommandVerUsuario
        {
            get
            {
                return new Command(async () =>
                {
                    if (Navigation != null)
                    {
                        await Navigation.PushAsync(new UsuarioView());
                    }
                });
            }
        }
    }
}
