/*
 * Builds one simulated phone per test: an API server running in this process on a free loopback
 * port, a new temporary folder that serves as XDG_DATA_HOME for the app's local data, and an
 * Anfitrion host that runs the app and sends its screen lines to Escribir. The two environment
 * variables apply to the whole process, which is why the assembly attribute turns off parallel
 * tests. Every interaction (Ver, Tocar, Alerta) goes through Esperar, which polls until a
 * condition holds or the time runs out. Dispose stops the host and the server and then removes the
 * folder.
 */
using Api;
using App_Movil.ViewModel;
using Host;
using Microsoft.AspNetCore.Builder;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App_Movil.Tests
{
    // A phone with the app, on a fresh data folder, against its own API stand-in on 127.0.0.1;
    // driven through the host stand-in, as a person does.
    public sealed class Telefono : IDisposable
    {
        /// <summary>
        /// Each Telefono has its own new folder, so no local data carries over between tests, while
        /// Encender reuses the folder within one test.
        /// </summary>
        private readonly string Carpeta_ = Directory.CreateTempSubdirectory("app_movil").FullName;
        private readonly List<string> Salida_ = new List<string>();

        public Telefono(Action<Datos>? Preparar = null, bool Iniciar = true)
        {
            // Port 0 lets the system pick a free port, and the real address is read from Api.Urls
            // once the server has started.
            Api = Servidor.Crear(new[] { "--urls", "http://127.0.0.1:0" });
            // Preparar gets the server's Datos before StartAsync, so seed data can be changed
            // before the first request.
            Preparar?.Invoke(Datos);
            Api.StartAsync().Wait();
            Environment.SetEnvironmentVariable("URL_API", Api.Urls.First() + "/");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Carpeta_);
            // A host exists even when Iniciar is false, so Dispose and Encender can always call
            // Detener on it.
            Host = new Anfitrion(Escribir);
            if (Iniciar)
            {
                Encender();
            }
        }

        public WebApplication Api { get; }
        public Datos Datos => Api.Services.GetRequiredService<Datos>();
        public Anfitrion Host { get; private set; }

        /// <summary>
        /// Returns a copy taken under the lock because the host writes lines through Escribir;
        /// callers can count, skip and enumerate without the list changing under them.
        /// </summary>
        public List<string> Salida
        {
            get
            {
                lock (Salida_)
                {
                    return Salida_.ToList();
                }
            }
        }

        // The app is started again, as after closing it, on the same data folder.
        public void Encender()
        {
            // The old host is stopped before the new one starts on the same folder, so any saved
            // session is read back as after a real restart.
            Host.Detener();
            Host = new Anfitrion(Escribir);
            Host.Iniciar();
        }

        private void Escribir(string Linea)
        {
            lock (Salida_)
            {
                Salida_.Add(Linea);
            }
        }

        public void Esperar(Func<bool> Condicion, string Que, int Segundos = 20)
        {
            DateTime Limite = DateTime.Now.AddSeconds(Segundos);
            while (DateTime.Now < Limite)
            {
                try
                {
                    // An InvalidOperationException thrown by the condition, such as a collection
                    // changing while it is read, counts as not yet true. The condition is checked
                    // again every 50 ms.
                    if (Condicion())
                    {
                        return;
                    }
                }
                catch (InvalidOperationException)
                {
                }
                Thread.Sleep(50);
            }
            // On timeout the failure names what was awaited and adds the last 25 screen lines for
            // diagnosis.
            Assert.Fail("Not seen: " + Que + "\n" + string.Join("\n", Salida.TakeLast(25)));
        }

        public T Ver<T>(Func<T, bool>? Condicion = null) where T : class
        {
            Esperar(() => Host.Modelo is T Vm && (Condicion == null || Condicion(Vm)), typeof(T).Name);
            return (T)Host.Modelo!;
        }

        public void Tocar(string Linea)
        {
            // The line is retried until Host.Ejecutar returns true, or Esperar fails after 20
            // seconds.
            Esperar(() => Host.Ejecutar(Linea), Linea);
        }

        public void Alerta(string Texto)
        {
            Esperar(() =>
            {
                lock (Host.Alertas)
                {
                    return Host.Alertas.Contains(Texto);
                }
            }, Texto);
        }

        public PrincipalVM Entrar(string Email, string Password)
        {
            Ver<LoginVM>();
            Tocar("Email=" + Email);
            Tocar("Password=" + Password);
            // Only lines written after this tap count, so an EscanearView line from earlier output
            // cannot satisfy the wait below.
            int Antes = Salida.Count;
            Tocar("CommandLogin");
            // AppShell.OnAppearing goes to //Escanear and back to //Inicio; the screen settles once both are done.
            Esperar(() => Salida.Skip(Antes).Any(ln => ln.StartsWith("== EscanearView")) && Host.Modelo is PrincipalVM, "the Shell's start");
            return Ver<PrincipalVM>();
        }

        // The supervisor's pending ATT chips, loaded, with the sellers.
        public ChipsAsignadoVM ChipsAsignados()
        {
            Entrar(TrabajosTests.CorreoSupervisor, TrabajosTests.ClaveSupervisor);
            Tocar("CommandVerChips");
            Tocar("CommandATT");
            // The list counts as ready only when loading has ended with 15 chips and two sellers.
            return Ver<ChipsAsignadoVM>(vm => !vm.Cargando && vm.ListaChip.Count == 15 && vm.Vendedores.Count == 2);
        }

        public EscanearVM Escaner()
        {
            Tocar("tab Escanear");
            return Ver<EscanearVM>();
        }

        public void Dispose()
        {
            Host.Detener();
            Api.StopAsync().Wait();
            // Clearing the SQLite connection pools closes pooled connections to the database file
            // so the folder can be deleted; an IOException that remains is ignored.
            SqliteConnection.ClearAllPools();
            try
            {
                Directory.Delete(Carpeta_, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
