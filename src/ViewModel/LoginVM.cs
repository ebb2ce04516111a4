/*
 * Login screen view model that holds the bound email, password and keep-session fields and turns
 * them into a login request. The login command shows a loading popup and sends the request through
 * ApiFuncion. It then decides success by reading the stored access token from the SQLite property
 * store rather than from a return value. On success it opens InicioView; on failure it shows an
 * alert.
 */
using System.Windows.Input;
using App_Movil.Popup;
using App_Movil.Setting.ApiModel.Request;
using App_Movil.View;
using Microsoft.Maui.Controls;

namespace App_Movil.ViewModel
{
    public class LoginVM : BaseVM
    {
        private string _TextVersionApp = string.Empty;
        private string _Password = string.Empty;
        private string _Email = string.Empty;
        private bool _SessionActive;
        public string TextVersionApp
        {
            get { return _TextVersionApp; }
            set
            {
                // Each setter here notifies only on a real change, so assigning the same value
                // again raises no PropertyChanged.
                if (value != _TextVersionApp)
                {
                    _TextVersionApp = value;
                    OnPropertyChanged(nameof(TextVersionApp));
                }
            }
        }
        public string Password
        {
            get { return _Password; }
            set
            {
                if (value != _Password)
                {
                    _Password = value;
                    OnPropertyChanged(nameof(Password));
                }
            }
        }
        public string Email
        {
            get { return _Email; }
            set
            {
                if (value != _Email)
                {
                    _Email = value;
                    OnPropertyChanged(nameof(Email));
                }
            }
        }
        public bool SessionActive
        {
            get { return _SessionActive; }
            set
            {
                if (value != _SessionActive)
                {
                    _SessionActive = value;
                    OnPropertyChanged(nameof(SessionActive));
                }
            }
        }

        public LoginVM( INavigation _Navigation)
        {
            // Built once from app name and OS version; an AppName of "A" and an OsVersion of "1.0"
            // yield "A 1.0".
            this.TextVersionApp = BaseVM.AppName + " " + BaseVM.OsVersion;
            this.Navigation = _Navigation;
        }

        public ICommand CommandLogin 
        { 
            get
            {
                return new Command(async () =>
                {
                    CargandoPopup PCargando = new CargandoPopup();
                    BaseVM.ShowPop(PCargando);
                    // Fixed 1.5 second pause while the popup shows, before the request is built
                    // from the current field values.
                    await Task.Delay(1500);
                    RequestLogin RLogin = new RequestLogin
                    {
                        Email = this.Email,
                        Password = this.Password,
                        SessionActive = this.SessionActive
                    };
                    await ApiFuncion.Login(RLogin);
                    // Success is judged only by a non-empty "Token Acceso" property, so the popup
                    // is closed on both branches before the next screen or the alert.
                    if (ApiFuncion.FuncionesSQLite.GetPropiedad("Token Acceso") != string.Empty)
                    {
                        BaseVM.ClosePop(PCargando);
                        BaseVM.SetWindow(new InicioView());
                    } else
                    {
                        BaseVM.ClosePop(PCargando);
                        await BaseVM.DisplayAlert("BRINEBEX", "El correo o contraseña no esta asociado ha una cuenta", "Ok");
                    }
                });
            } 
        }
        public ICommand CommandSessionActive
        {
            get
            {
                return new Command(() =>
                {
                    // Toggles the keep-session flag; its value is read when the next login request
                    // is built.
                    this.SessionActive = !this.SessionActive;
                });
            }
        }
    }
}
