/*
 * View model for the user profile screen. On construction it fills the user name, email and role
 * label from values looked up through ApiFuncion.FuncionesSQLite. It exposes a command that checks
 * the new password and its confirmation, asks the user to confirm, then sends the change to the
 * API while a loading popup is shown. A second command toggles whether the new-password fields are
 * visible.
 */
using System.Windows.Input;

namespace NorreLia.ViewModel
{
    public class UsuarioVM : App_Movil.ViewModel.BaseVM
    {
        private string _TipoUsuario = string.Empty;
        public string TipoUsuario
        {
            get => _TipoUsuario;

            set
            {
                // Raises a change notification only when the value differs, so rebinding the same
                // text does not refresh the UI.
                if (value != _TipoUsuario)
                {
                    _TipoUsuario = value;
                    OnPropertyChanged(nameof(TipoUsuario));
                }
            }
        }

        private string _Usuario = string.Empty;
        public string Usuario
        {
            get => _Usuario;

            set
            {
                if (value != _Usuario)
                {
                    _Usuario = value;
                    OnPropertyChanged(nameof(Usuario));
                }
            }
        }

        private string _Email = string.Empty;
        public string Email
        {
            get => _Email;

            set
            {
                if (value != _Email)
                {
                    _Email = value;
                    OnPropertyChanged(nameof(Email));
                }
            }
        }

        private string _NewPass = string.Empty;
        public string NewPass
        {
            get => _NewPass;

            set
            {
                if (value != _NewPass)
                {
                    _NewPass = value;
                    OnPropertyChanged(nameof(NewPass));
                }
            }
        }

        private string _NewPassConf = string.Empty;
        public string NewPassConf
        {
            get => _NewPassConf;

            set
            {
                if (value != _NewPassConf)
                {
                    _NewPassConf = value;
                    OnPropertyChanged(nameof(NewPassConf));
                }
            }
        }

        private bool _IsVisibleNewPass;
        public bool IsVisibleNewPass
        {
            get => _IsVisibleNewPass;

            set
            {
                if (value != _IsVisibleNewPass)
                {
                    _IsVisibleNewPass = value;
                    OnPropertyChanged(nameof(IsVisibleNewPass));
                }
            }
        }

        /// <summary>
        /// The navigation is stored before Datos runs, so the base class has it from the start.
        /// </summary>
        public UsuarioVM(INavigation _Navigation)
        {
            Navigation = _Navigation;
            Datos();
        }

        private void Datos()
        {
            Usuario = ApiFuncion.FuncionesSQLite.GetPropiedad(nameof(Usuario));
            Email = ApiFuncion.FuncionesSQLite.GetPropiedad(nameof(Email));
            // Only an IdRol of "4" maps to Supervisor. Any other value, including an empty one,
            // shows Vendedor.
            TipoUsuario = ApiFuncion.FuncionesSQLite.GetPropiedad("IdRol") == "4" ? "Supervisor" : "Vendedor";
        }

        public ICommand CommandCambiarPass
        {
            get
            {
                // The getter builds a new Command on each read, so no state is kept between
                // bindings.
                return new Command(async () =>
                {
                    // Checks run in this order: the fields must match, then the length must be at
                    // least 8, then the user must confirm. For example, "abc123" typed in both
                    // fields passes the match but fails with length 6.
                    if (NewPass == NewPassConf)
                    {
                        if (NewPass.Length < 8)
                        {
                            await DisplayAlert("BRINEBEX", "La contraseña debe tener minimo 8 letras / números.", "OK");
                        }
                        else
                        {
                            if (await DisplayAlert("BRINEBEX", "¿Estas seguro de cambiar la contraseña?", "Si", "No"))
                            {
                                App_Movil.Popup.CargandoPopup Cargando = new App_Movil.Popup.CargandoPopup();
                                // The loading popup is shown for at least one second before the
                                // API call starts.
                                ShowPop(Cargando);
                                await Task.Delay(1000);

                                if (await ApiFuncion.UsuarioRestablecer(new Setting.ApiModel.Request.RequestRestablecer { Passsword = NewPass }))
                                {
                                    // The popup is closed on both outcomes before any alert is
                                    // shown, so it never stays on screen behind the message.
                                    ClosePop(Cargando);
                                    await DisplayAlert("BRINEBEX", "Contraseña cambiada con éxito. Vuelve a ingresar de nuevo con tu cuenta.", "Aceptar");
                                    IsVisibleNewPass = false;
                                    // On success the fields are hidden and the window is replaced
                                    // with the start view, so the user must sign in again.
                                    SetWindow(new App_Movil.View.InicioView());
                                }
                                else
                                {
                                    ClosePop(Cargando);
                                    await DisplayAlert("BRINEBEX", "Error al cambiar la contraseña, intente más tarde.", "Aceptar");
                                }
                            }
                        }
                    }
                    else
                    {
                        await DisplayAlert("BRINEBEX", "Las contraseñas no coinciden.", "Aceptar");
                    }
                });
            }
        }

        public ICommand CommandCambiarPassVisible
        {
            get
            {
                return new Command(() =>
                {
                    // Flips the flag that the view binds to for showing the new-password fields.
                    IsVisibleNewPass = !IsVisibleNewPass;
                });
            }
        }
    }
}
