/*
 * Drives the app's error paths and data rules through a Telefono and checks what the user is shown
 * and what ends up in the server's Datos or the local SQLite store. The UI tests sign in with
 * Entrar or ChipsAsignados, press commands with Tocar, and wait with Alerta for exact message
 * texts, so any change to a message string must be made here too. The last three tests pass
 * Iniciar: false and call AppDbContext, FuncionSQLite and ApiMovil directly on the Telefono's data
 * folder and server. The credentials come from TrabajosTests through the static using.
 */
using App_Movil.Setting;
using App_Movil.Setting.ApiModel.Request;
using App_Movil.Setting.ApiModel.Response;
using App_Movil.SQLite;
using App_Movil.SQLite.Model;
using App_Movil.ViewModel;
using App_Movil.ViewModel.Popup;
using Microsoft.EntityFrameworkCore;
using NorreLia.ViewModel;
using Xunit;
using static App_Movil.Tests.TrabajosTests;

namespace App_Movil.Tests
{
    // The error paths and rules the jobs rest on.
    public class ReglasTests
    {
        [Fact]
        public void Login_ContrasenaIncorrecta_AvisaYSeQueda()
        {
            using Telefono Tel = new Telefono();
            Tel.Ver<LoginVM>();
            Tel.Tocar("Email=" + CorreoSupervisor);
            Tel.Tocar("Password=otra");
            Tel.Tocar("CommandLogin");
            // The refused login must leave the login view model on screen, and the stored access
            // token property must stay empty, so no session was saved.
            Tel.Alerta("El correo o contraseña no esta asociado ha una cuenta");
            Assert.IsType<LoginVM>(Tel.Host.Modelo);
            Assert.Equal(string.Empty, new FuncionSQLite().GetPropiedad("Token Acceso"));
        }

        /// <summary>
        /// Preparar runs before the server starts, so setting BUILD on the first listed version
        /// changes the data before any request; the outdated-version alert is expected, and then
        /// the login view still appears.
        /// </summary>
        [Fact]
        public void Inicio_VersionNoListada_Avisa()
        {
            using Telefono Tel = new Telefono(Datos => Datos.Versiones[0].BUILD = 2);
            Tel.Alerta("Parece que no cuentas con la versión actual, actualize su app.");
            Tel.Ver<LoginVM>();
        }

        [Fact]
        public void CambiarPass_NoCoincideOCorta_AvisaSinCambiar()
        {
            using Telefono Tel = new Telefono();
            Tel.Entrar(CorreoVendedor, ClaveVendedor);
            Tel.Tocar("CommandVerUsuario");
            Tel.Ver<UsuarioVM>();
            // Two failures in turn: first the confirmation differs from the new password, then
            // both match but "Corta7" has only six characters, under the eight the alert asks for.
            Tel.Tocar("NewPass=NuevaClave9");
            Tel.Tocar("NewPassConf=NuevaClave8");
            Tel.Tocar("CommandCambiarPass");
            Tel.Alerta("Las contraseñas no coinciden.");
            Tel.Tocar("NewPass=Corta7");
            Tel.Tocar("NewPassConf=Corta7");
            Tel.Tocar("CommandCambiarPass");
            Tel.Alerta("La contraseña debe tener minimo 8 letras / números.");
            // The user's password on the server is still the original, so neither rejected attempt
            // reached it.
            Assert.Equal(ClaveVendedor, Tel.Datos.Usuarios.First(us => us.Email == CorreoVendedor).Password);
        }

        [Fact]
        public void RespuestaYAsignacion_SinElegir_Avisan()
        {
            using Telefono Tel = new Telefono();
            ChipsAsignadoVM Chips = Tel.ChipsAsignados();
            // Nothing is marked as accepted or rejected yet, so the answer command must refuse.
            Tel.Tocar("CommandRespuesta");
            Tel.Alerta("Debes almenos aceptar / rechazar un chip");

            Tel.Tocar("CommandAceptado");
            Tel.Esperar(() => Chips.EstatusFilterChip == "Aceptado" && !Chips.Cargando, "aceptados");
            // A chip is marked but no seller is chosen; after that the mark is removed and a
            // seller is chosen, and each case has its own alert.
            Tel.Tocar("ListaChip[0].IsAsignado=true");
            Tel.Tocar("CommandAsignacion");
            Tel.Alerta("Debes elegir alguno de tus vendededores para asignar estos chips.");
            Tel.Tocar("ListaChip[0].IsAsignado=false");
            Tel.Tocar("VendedorSeleccionado=Beto Vendedor");
            Tel.Tocar("CommandAsignacion");
            Tel.Alerta("Debes seleccionar al menos un chip chips para asignar.");
            // The first 25 chips on the server all keep IdUsuario 1, so neither refused assignment
            // changed an owner.
            Assert.All(Tel.Datos.Chips.Take(25), ch => Assert.Equal(1, ch.IdUsuario));
        }

        [Fact]
        public void Escanear_VendidoNoAceptadoDesconocidoYSinServidor_Avisan()
        {
            using Telefono Tel = new Telefono();
            Tel.Entrar(CorreoVendedor, ClaveVendedor);
            EscanearVM Escanear = Tel.Escaner();
            Tel.Tocar("scan 8952000000000000040");
            // The same sold serial is scanned twice in a row.
            Tel.Tocar("scan 8952000000000000040");
            Tel.Alerta("Este chip \"8952000000000000040\" ya esta vendido.");
            Tel.Esperar(() => !Escanear.IsCargando, "search done");
            Thread.Sleep(500);
            // After the search ends and a half-second pause, the alert list must hold the sold
            // message exactly once, so the second scan of that serial added no second alert.
            Assert.Single(Tel.Host.Alertas, "Este chip \"8952000000000000040\" ya esta vendido.");
            Tel.Tocar("scan 8952000000000000035");
            Tel.Alerta("Parece que este  chip \"8952000000000000035\" no los haz aceptado.");
            Tel.Esperar(() => !Escanear.IsCargando, "search done");
            // Typing the serial into CodigoSIM and pressing CommandSrch takes the manual search
            // path; for an unknown serial the Vender button must stay hidden.
            Tel.Tocar("CodigoSIM=8952000000000000001");
            Tel.Tocar("CommandSrch");
            Tel.Alerta("No existe algún chip o numero \"8952000000000000001\" asignado para tí.");
            Tel.Esperar(() => !Escanear.IsCargando, "search done");
            Assert.False(Escanear.IsVisibleVender);

            // With the server stopped, the next scan's request fails, and the app must answer with
            // the search-problem alert.
            Tel.Api.StopAsync().Wait();
            Tel.Tocar("scan 8952000000000000037");
            Tel.Alerta("Parece que hubo un problema en la busqueda de este chip.\nIntente de nuevo más tarde.");
        }

        [Fact]
        public void Vender_ChipYaVendidoEnElServidor_MuestraElError()
        {
            using Telefono Tel = new Telefono();
            Tel.Entrar(CorreoVendedor, ClaveVendedor);
            EscanearVM Escanear = Tel.Escaner();
            Tel.Tocar("scan 8952000000000000037");
            Tel.Esperar(() => Escanear.IsVisibleVender, "Vender button");
            // Between the scan and the sale, the server record at index 36 is marked sold, so the
            // server refuses the sale. The receipt popup then shows the error title in red and one
            // detail that carries the server's message.
            Tel.Datos.Chips[36].EstatusChip = 1;
            Tel.Tocar("CommandVender");
            ChipVendidoPopupVM Comprobante = Tel.Ver<ChipVendidoPopupVM>();
            Assert.Equal(("Error al momento de recargar", "#FF0000"), (Comprobante.Titulo, Comprobante.ColorLetra.ToArgbHex()));
            ChipVendidoPopupVM.ItemPropiedad Error = Assert.Single(Comprobante.Detalles);
            Assert.Equal(("Error: ", "El chip 8952000000000000037 ya fue vendido."), (Error.NombrePropiedad, Error.Propiedad));
        }

        [Fact]
        public void BaseLocal_MigraUnaVezYCoincideConElModelo()
        {
            using Telefono Tel = new Telefono(Iniciar: false);
            using AppDbContext Contexto = new AppDbContext();
            // Iniciar: false leaves the app unstarted, so Migrate runs here on an empty data
            // folder.
            Contexto.Database.Migrate();
            Assert.Equal(new[] { "20250310120000_ModeloInicial", "20250318171719_ModeloFase8", "20250327152405_ModeloFase9" }, Contexto.Database.GetAppliedMigrations());
            // No migration is pending, and the model has no changes without a migration, so an
            // edit to the model that has no new migration fails this test.
            Assert.Empty(Contexto.Database.GetPendingMigrations());
            Assert.False(Contexto.Database.HasPendingModelChanges());
        }

        [Fact]
        public async Task GetChip_FiltraPorUsuarioEstatusTipoYBusqueda()
        {
            using Telefono Tel = new Telefono(Iniciar: false);
            new AppDbContext().Database.Migrate();
            FuncionSQLite Local = new FuncionSQLite();
            // GetChip reads the user and role from these stored properties, not from arguments.
            Local.SetUpPropiedad(new AppPropiedad { Propiedad = "IdUsuario", Valor = "2" });
            Local.SetUpPropiedad(new AppPropiedad { Propiedad = "IdRol", Valor = "5" });
            List<ResponseChips> Chips = new List<ResponseChips>
            {
                new ResponseChips { Id = 1, SerieSIM = "A1", Msisdn = "551", Tipo = "ATT", IdUsuario = 2, Aceptado = null },
                new ResponseChips { Id = 2, SerieSIM = "A2", Msisdn = "552", Tipo = "ATT", IdUsuario = 2, Aceptado = 1, EstatusChip = 0 },
                new ResponseChips { Id = 3, SerieSIM = "A3", Msisdn = "553", Tipo = "ATT", IdUsuario = 2, Aceptado = 1, EstatusChip = 1 },
                new ResponseChips { Id = 4, SerieSIM = "A4", Msisdn = "554", Tipo = "ATT", IdUsuario = 2, Aceptado = 0, EstatusChip = 0 },
                new ResponseChips { Id = 5, SerieSIM = "M5", Msisdn = "555", Tipo = "MOVISTAR", IdUsuario = 2, Aceptado = 1 },
                new ResponseChips { Id = 6, SerieSIM = "M6", Msisdn = "556", Tipo = "MOVISTAR", IdUsuario = 3, Aceptado = 1 }
            };
            // Adds 16 BAIT chips with Ids 7 to 22, enough for a second page.
            Chips.AddRange(Enumerable.Range(7, 16).Select(n => new ResponseChips { Id = n, SerieSIM = "B" + n, Msisdn = "9" + n, Tipo = "BAIT", IdUsuario = 2 }));
            Local.SetChips(Chips);

            async Task<long[]> Ids(string Tipo = "", int Pagina = 1, string Estatus = "", string TxtSrch = "", int IdVendedor = 0)
            {
                return (await Local.GetChip(Tipo, Pagina, Estatus, TxtSrch, IdVendedor)).Select(ch => ch.Id).ToArray();
            }
            // Chip 1 is the only one with Aceptado null, so it is the only pending chip. Matching
            // on type and status ignores case ("aceptado", "VENDIDO", "Movistar", "bait").
            Assert.Equal(new long[] { 1 }, await Ids("ATT", Estatus: "Pendiente"));
            // Chips 2 and 5 are accepted and unsold. Chip 3 is accepted but sold, and chip 6
            // belongs to user 3, so neither is listed.
            Assert.Equal(new long[] { 2, 5 }, await Ids(Estatus: "aceptado"));
            Assert.Equal(new long[] { 4 }, await Ids(Estatus: "Rechazado"));
            Assert.Equal(new long[] { 3 }, await Ids(Estatus: "VENDIDO"));
            Assert.Equal(new long[] { 5 }, await Ids("Movistar"));
            // With search text, chip 4 is returned by its Msisdn "554" even though it is ATT and
            // not sold, so a search is not limited by the type and status filters.
            Assert.Equal(new long[] { 4 }, await Ids("BAIT", Estatus: "vendido", TxtSrch: "554"));
            // The 16 BAIT chips fill page 1 with 15, which leaves only chip 22 on page 2.
            Assert.Equal(new long[] { 22 }, await Ids("bait", 2));
            // With IdRol 5, IdVendedor 3 is not used and the user's own chip 5 is listed. After
            // IdRol becomes 4, the chips of user 3 (chip 6) are listed.
            Assert.Equal(new long[] { 5 }, await Ids("MOVISTAR", IdVendedor: 3));
            Local.SetUpPropiedad(new AppPropiedad { Propiedad = "IdRol", Valor = "4" });
            Assert.Equal(new long[] { 6 }, await Ids("MOVISTAR", IdVendedor: 3));
        }

        [Fact]
        public async Task ApiChips_DevuelvePaginasTrueOFalse()
        {
            using Telefono Tel = new Telefono(Iniciar: false);
            new AppDbContext().Database.Migrate();
            ApiMovil Api = new ApiMovil();
            // Login and Datos run before Chips, in that order, as the app does.
            await Api.Login(new RequestLogin { Email = CorreoSupervisor, Password = ClaveSupervisor });
            await Api.Datos();
            // Depending on its arguments, Chips returns a page count (2 here), true, or false (for
            // the "0000" call below).
            Assert.Equal(2, await Api.Chips(false, 1, 1, "att", "Pendiente"));
            Assert.Equal(true, await Api.Chips(true, 2, 0, "ATT", "Pendiente"));
            // After the page-2 call, page 1 of the local ATT pending list holds only chips 16 to
            // 18, so that call's chips were stored in SQLite.
            Assert.Equal(new long[] { 16, 17, 18 }, (await Api.FuncionesSQLite.GetChip("ATT", 1, "Pendiente")).Select(ch => ch.Id));
            Assert.Equal(false, await Api.Chips(false, 1, 0, "", "", "0000"));
        }
    }
}
