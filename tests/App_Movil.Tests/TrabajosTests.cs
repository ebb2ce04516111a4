/*
 * Runs each main job of the app end to end on a Telefono: start and login, the main screen,
 * logout, profile, chip lists and their filters, answers, assignment, sold chips, scan and sale,
 * sellers, and theme. Each test signs in with the credentials declared here, presses commands and
 * dialog buttons through Tocar, and checks both the view models the host shows and the records in
 * the server's Datos. Chips on the server are addressed by list index, with index n holding Id n +
 * 1 in these expectations.
 */
using App_Movil.Popup;
using App_Movil.Resources.Styles;
using App_Movil.Setting;
using App_Movil.View;
using App_Movil.ViewModel;
using App_Movil.ViewModel.Popup;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using NorreLia.ViewModel;
using Xunit;

namespace App_Movil.Tests
{
    // One test a job (J1-J13 of shared/DESIGN.md), each through its main path.
    public class TrabajosTests
    {
        /// <summary>
        /// Shared with ReglasTests and Telefono; they must match the users seeded in the server's
        /// Datos for any login to succeed.
        /// </summary>
        public const string CorreoSupervisor = "supervisor@brinebex.mx";
        public const string ClaveSupervisor = "Supervisor2025";
        public const string CorreoVendedor = "vendedor@brinebex.mx";
        public const string ClaveVendedor = "Vendedor2025";

        [Fact]
        public void J1_Inicio_SinSesionVaAlLogin_ConSesionGuardadaVaAlShell()
        {
            using Telefono Tel = new Telefono();
            Tel.Ver<LoginVM>();
            // The very first screen line must come from the start view.
            Assert.StartsWith("== InicioView", Tel.Salida[0]);
            Tel.Entrar(CorreoSupervisor, ClaveSupervisor);

            // After a restart on the same folder with the saved session, the app must reach the
            // main view model inside the Shell, with no login view line written after the restart
            // and no outdated-version alert.
            int Antes = Tel.Salida.Count;
            Tel.Encender();
            Tel.Ver<PrincipalVM>();
            Assert.IsType<AppShell>(Tel.Host.App!.Windows[0].Page);
            Assert.DoesNotContain(Tel.Salida.Skip(Antes), ln => ln.StartsWith("== LoginView"));
            Assert.DoesNotContain("Parece que no cuentas con la versión actual, actualize su app.", Tel.Host.Alertas);
        }

        [Fact]
        public void J2_Login_GuardaElTokenYMuestraElShell()
        {
            using Telefono Tel = new Telefono();
            LoginVM Login = Tel.Ver<LoginVM>();
            Assert.Equal("BRINEBEX móvil 1.0", Login.TextVersionApp);
            Tel.Tocar("CommandSessionActive");
            Assert.True(Login.SessionActive);

            Tel.Entrar(CorreoSupervisor, ClaveSupervisor);
            FuncionSQLite Local = new FuncionSQLite();
            Assert.Equal("1", Local.GetPropiedad("Acceso"));
            Assert.NotEqual(string.Empty, Local.GetPropiedad("Token Acceso"));
            // The stored Password property must not contain the password in plain text.
            Assert.DoesNotContain(ClaveSupervisor, Local.GetPropiedad("Password"));
        }

        [Fact]
        public void J3_Principal_MuestraNombreRolYPideLaCamara()
        {
            using Telefono Tel = new Telefono();
            PrincipalVM Principal = Tel.Entrar(CorreoSupervisor, ClaveSupervisor);
            Assert.Equal("Ana Supervisora", Principal.Nombre);
            Assert.Equal("Supervisor", Principal.RolNombre);
            Assert.True(Principal.IsVisibleVendedores);
            // The camera permission request is shown as an alert. Its status is then polled until
            // it reads Granted; .Result blocks the waiting thread on the async check.
            Tel.Alerta("BRINEBEX móvil necesita acceso a la cámara para escanear códigos de barras y ofrecer una mejor experiencia de compra.");
            Tel.Esperar(() => Permissions.CheckStatusAsync<Permissions.Camera>().Result == PermissionStatus.Granted, "camera granted");
        }

        [Fact]
        public void J4_CerrarSesion_CancelarSeQuedaYConfirmarVaAlLogin()
        {
            using Telefono Tel = new Telefono();
            Tel.Entrar(CorreoSupervisor, ClaveSupervisor);
            Tel.Tocar("CommandLogOut");
            // Cancel in the logout dialog: the 300 ms pause gives any wrong navigation time to
            // happen before the test checks that the main view model is still shown.
            Tel.Tocar("Cancelar");
            Thread.Sleep(300);
            Assert.IsType<PrincipalVM>(Tel.Host.Modelo);

            Tel.Tocar("CommandLogOut");
            Tel.Tocar("Cerrar");
            Tel.Ver<LoginVM>();
            FuncionSQLite Local = new FuncionSQLite();
            // Confirmed logout must clear the token and set Acceso to "0".
            Assert.Equal(string.Empty, Local.GetPropiedad("Token Acceso"));
            Assert.Equal("0", Local.GetPropiedad("Acceso"));
        }

        [Fact]
        public void J5_Perfil_CambiaLaContrasenaYLaNuevaEntra()
        {
            using Telefono Tel = new Telefono();
            Tel.Entrar(CorreoVendedor, ClaveVendedor);
            Tel.Tocar("CommandVerUsuario");
            UsuarioVM Usuario = Tel.Ver<UsuarioVM>();
            Assert.Equal(("Beto Vendedor", CorreoVendedor, "Vendedor"), (Usuario.Usuario, Usuario.Email, Usuario.TipoUsuario));
            Tel.Tocar("CommandCambiarPassVisible");
            Assert.True(Usuario.IsVisibleNewPass);
            Tel.Tocar("NewPass=NuevaClave9");
            Tel.Tocar("NewPassConf=NuevaClave9");
            Tel.Tocar("CommandCambiarPass");
            // The change goes through only after "Si" in the confirmation dialog. The test then
            // expects the main view model and the new password on the server.
            Tel.Tocar("Si");
            Tel.Alerta("Contraseña cambiada con éxito. Vuelve a ingresar de nuevo con tu cuenta.");
            Tel.Ver<PrincipalVM>();
            Assert.Equal("NuevaClave9", Tel.Datos.Usuarios.First(us => us.Email == CorreoVendedor).Password);

            // Logging out and back in with the new password shows the change works for a real
            // login.
            Tel.Tocar("CommandLogOut");
            Tel.Tocar("Cerrar");
            Tel.Entrar(CorreoVendedor, "NuevaClave9");
        }

        [Fact]
        public void J6_ChipsAsignados_FiltraPorEstatusYPagina()
        {
            using Telefono Tel = new Telefono();
            ChipsAsignadoVM Chips = Tel.ChipsAsignados();
            // Two pages with 15 chips on the first means 16 to 30 pending ATT chips; page 2 below
            // holds Ids 16 to 18, so there are 18.
            Assert.Equal(("ATT", "Pendiente", 2, 15), (Chips.TipoChip, Chips.EstatusFilterChip, Chips.PaginaUltima, Chips.ListaChip.Count));
            Assert.True(Chips.IsVisibleNav && Chips.IsVisibleEnviar && Chips.ListaChip.All(ch => ch.IsVisibleCheck));

            Tel.Tocar("CommandAtras");
            // Going back on page 1, and (below) forward on the last page, must leave the page
            // number unchanged.
            Assert.Equal(1, Chips.PaginaActual);
            Tel.Tocar("CommandSiguiente");
            Tel.Esperar(() => Chips.PaginaActual == 2 && !Chips.Cargando, "page 2");
            Assert.Equal(new long[] { 16, 17, 18 }, Chips.ListaChip.Select(ch => ch.Id));
            Tel.Tocar("CommandSiguiente");
            Assert.Equal(2, Chips.PaginaActual);
            Tel.Tocar("CommandAtras");
            Tel.Esperar(() => Chips.PaginaActual == 1 && !Chips.Cargando, "back to page 1");
            Assert.Equal(Enumerable.Range(1, 15).Select(n => (long)n), Chips.ListaChip.Select(ch => ch.Id));

            // From page 2, with a server slower than the list's own delay: the new filter lists its page 1.
            Tel.Tocar("CommandSiguiente");
            Tel.Esperar(() => Chips.PaginaActual == 2 && !Chips.Cargando, "page 2 again");
            // Holding the lock on Datos for 1.5 s while the filter is pressed holds back the
            // server's answer beyond the list's own delay. The list must still end on page 1 of
            // the accepted filter, not on the page 2 it came from.
            lock (Tel.Datos)
            {
                Tel.Tocar("CommandAceptado");
                Thread.Sleep(1500);
            }
            Tel.Esperar(() => Chips.EstatusFilterChip == "Aceptado" && !Chips.Cargando && Chips.PaginaActual == 1, "aceptados");
            // Accepted chips are 19 to 21 and rejected chips are 22 and 23.
            Assert.Equal(new long[] { 19, 20, 21 }, Chips.ListaChip.Select(ch => ch.Id));
            Assert.True(Chips.IsVisibleAsignar);
            Tel.Tocar("CommandCancelado");
            Tel.Esperar(() => Chips.EstatusFilterChip == "Rechazado" && !Chips.Cargando, "rechazados");
            Assert.Equal(new long[] { 22, 23 }, Chips.ListaChip.Select(ch => ch.Id));
        }

        [Fact]
        public void J7_Respuesta_MandaAceptadosYRechazados()
        {
            using Telefono Tel = new Telefono();
            ChipsAsignadoVM Chips = Tel.ChipsAsignados();
            Tel.Tocar("ListaChip[0].IsAceptado=true");
            Tel.Tocar("ListaChip[1].IsRechazado=true");
            Tel.Tocar("CommandRespuesta");
            Tel.Tocar("Si");
            // The first chip marked accepted gets Aceptado 1 and the second, marked rejected, gets
            // 0 on the server.
            Tel.Esperar(() => Tel.Datos.Chips[0].Aceptado == 1 && Tel.Datos.Chips[1].Aceptado == 0, "answers on the server");
            // The reloaded pending list starts at chip 3 because chips 1 and 2 are no longer
            // pending. Chip 3, left unanswered, keeps a null Aceptado.
            Tel.Esperar(() => !Chips.Cargando && Chips.ListaChip.FirstOrDefault()?.Id == 3, "reloaded list");
            Assert.Null(Tel.Datos.Chips[2].Aceptado);
        }

        [Fact]
        public void J8_Asignacion_PasaLosChipsAlVendedor()
        {
            using Telefono Tel = new Telefono();
            ChipsAsignadoVM Chips = Tel.ChipsAsignados();
            Tel.Tocar("CommandAceptado");
            Tel.Esperar(() => Chips.EstatusFilterChip == "Aceptado" && !Chips.Cargando && Chips.ListaChip.Count == 3, "aceptados");
            Tel.Tocar("ListaChip[0].IsAsignado=true");
            Tel.Tocar("VendedorSeleccionado=Beto Vendedor");
            Tel.Tocar("CommandAsignacion");
            Tel.Tocar("Si");
            // The first accepted chip (Id 19) moves to the seller with IdUsuario 2, and its
            // Aceptado must read null after the move. Chips 20 and 21 remain in the list, and the
            // next chip keeps IdUsuario 1.
            Tel.Esperar(() => Tel.Datos.Chips[18].IdUsuario == 2, "chip 19 with the seller");
            Assert.Null(Tel.Datos.Chips[18].Aceptado);
            Tel.Esperar(() => !Chips.Cargando && Chips.ListaChip.Select(ch => ch.Id).SequenceEqual(new long[] { 20, 21 }), "reloaded list");
            Assert.Equal(1, Tel.Datos.Chips[19].IdUsuario);

            Tel.Tocar("ListaChip[0].IsAsignado=true");
            Tel.Tocar("VendedorSeleccionado=Carla Vendedora");
            // With the server stopped, the second assignment must end in the assignment-error
            // alert.
            Tel.Api.StopAsync().Wait();
            Tel.Tocar("CommandAsignacion");
            Tel.Tocar("Si");
            Tel.Alerta("Parece que hubo un error en la asignación, intente de nuevo más tarde.");
        }

        [Fact]
        public void J9_ChipsVendidos_ListaLosVendidosDelTipo()
        {
            using Telefono Tel = new Telefono();
            Tel.Entrar(CorreoVendedor, ClaveVendedor);
            Tel.Tocar("CommandVerChipsVendidos");
            Tel.Tocar("CommandATT");
            ChipsVendidosVM Vendidos = Tel.Ver<ChipsVendidosVM>(vm => !vm.Cargando && vm.ListaChip.Count > 0);
            Assert.Equal(new[] { "8952000000000000040", "8952000000000000041" }, Vendidos.ListaChip.Select(ch => ch.SerieSIM));
            // Two sold chips fit on one page, so the navigation stays hidden.
            Assert.Equal(("brinebex_att_logo.png", 1, false), (Vendidos.ListaChip[0].Imagen, Vendidos.PaginaUltima, Vendidos.IsVisibleNav));
        }

        [Fact]
        public void J10_EscanearYVender_MuestraElComprobante()
        {
            using Telefono Tel = new Telefono();
            PrincipalVM Principal = Tel.Entrar(CorreoVendedor, ClaveVendedor);
            // The seller role must hide the sellers entry.
            Assert.Equal(("Vendedor", false), (Principal.RolNombre, Principal.IsVisibleVendedores));
            EscanearVM Escanear = Tel.Escaner();
            Tel.Tocar("scan 8952000000000000037");
            Tel.Esperar(() => Escanear.IsVisibleVender, "Vender button");
            Tel.Tocar("CommandVender");
            ChipVendidoPopupVM Comprobante = Tel.Ver<ChipVendidoPopupVM>();
            Assert.IsType<ChipVendidoPopup>(Tel.Host.PopupAbierto);
            Assert.Equal("Chip Vendido Correctamente", Comprobante.Titulo);
            // Six receipt details in a fixed order. Index 1 is the folio, index 4 the product and
            // index 5 the amount, as checked next.
            Assert.Equal(new[] { "Autorización: ", "Folio: ", "Mensaje: ", "Fecha: ", "Producto: ", "Monto de Recarga: " }, Comprobante.Detalles.Select(dt => dt.NombrePropiedad));
            Assert.Equal(("1001", "Recarga ATT $50", "50.00"), (Comprobante.Detalles[1].Propiedad, Comprobante.Detalles[4].Propiedad, Comprobante.Detalles[5].Propiedad));
            // The sold chip (Id 37, index 36) is marked sold on the server.
            Assert.Equal(1, Tel.Datos.Chips[36].EstatusChip);
        }

        [Fact]
        public void J11_Vendedores_MuestraLosConteosDelElegido()
        {
            using Telefono Tel = new Telefono();
            Tel.Entrar(CorreoSupervisor, ClaveSupervisor);
            Tel.Tocar("CommandVerVendedores");
            // Waiting for Vendido > 0 ensures the counts have loaded. The first seller is selected
            // by default with counts (3, 3, 1, 2), and choosing the second seller changes them to
            // (1, 1, 0, 1).
            VendedoresVM Vendedores = Tel.Ver<VendedoresVM>(vm => vm.Vendido > 0);
            Assert.Equal("Beto Vendedor", Vendedores.VendedorSeleccionado.Nombre);
            Assert.Equal((3, 3, 1, 2), (Vendedores.Pendiente, Vendedores.Aceptado, Vendedores.Rechazado, Vendedores.Vendido));
            Tel.Tocar("VendedorSeleccionado=Carla Vendedora");
            Tel.Esperar(() => (Vendedores.Pendiente, Vendedores.Aceptado, Vendedores.Rechazado, Vendedores.Vendido) == (1, 1, 0, 1), "Carla's counts");
            Tel.Tocar("CommandVendido");
            Tel.Ver<ChipsVendedoresVM>();
            // CommandVendido opens the seller's chip list as a page.
            Assert.IsType<ChipsVendedoresView>(Tel.Host.Pagina);
        }

        [Fact]
        public void J12_ChipsDeVendedor_CambiaDeVendedor()
        {
            using Telefono Tel = new Telefono();
            Tel.Entrar(CorreoSupervisor, ClaveSupervisor);
            Tel.Tocar("CommandVerVendedores");
            Tel.Ver<VendedoresVM>(vm => vm.Vendido > 0);
            // From the sellers view, CommandAceptado opens the first seller's chips 37, 38 and 42.
            // Choosing the second seller reloads the list to chip 45 only.
            Tel.Tocar("CommandAceptado");
            ChipsVendedoresVM Chips = Tel.Ver<ChipsVendedoresVM>(vm => !vm.Cargando && vm.ListaChip.Count > 0);
            Assert.Equal("Beto Vendedor", Chips.VendedorSeleccionado!.Nombre);
            Assert.Equal(new long[] { 37, 38, 42 }, Chips.ListaChip.Select(ch => ch.Id));
            Tel.Tocar("VendedorSeleccionado=Carla Vendedora");
            Tel.Esperar(() => !Chips.Cargando && Chips.ListaChip.Select(ch => ch.Id).SequenceEqual(new long[] { 45 }), "Carla's chips");
        }

        [Fact]
        public void J13_Tema_AplicaLosColoresDelTema()
        {
            using Telefono Tel = new Telefono();
            Tel.Ver<LoginVM>();
            ResourceDictionary Recursos = Tel.Host.App!.Resources;
            // The light colors are the only merged dictionary at start.
            Assert.IsType<ColorsLight>(Assert.Single(Recursos.MergedDictionaries));
            Tel.Tocar("theme Dark");
            // The dark theme replaces the light dictionary rather than adding a second one, and
            // its PageBackgroundColor differs from the light value. Switching back restores the
            // single light dictionary.
            Assert.IsType<ColorsDark>(Assert.Single(Recursos.MergedDictionaries));
            Assert.NotEqual(new ColorsLight()["PageBackgroundColor"], Recursos.MergedDictionaries.First()["PageBackgroundColor"]);
            Tel.Tocar("theme Light");
            Assert.IsType<ColorsLight>(Assert.Single(Recursos.MergedDictionaries));
        }
    }
}
