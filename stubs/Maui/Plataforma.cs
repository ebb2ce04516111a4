// Stand-in for the platform side of MAUI (its handlers and the Android host): what the app shows is handed
// to whoever plays the phone here, the host stand-in in stubs/Host or a test.
namespace Microsoft.Maui.Platform
{
    public interface IPlataforma
    {
        void Mostrar(object Vista);
        void Cerrar(object Vista);
        Task<bool> Alerta(string Titulo, string Mensaje, string? Aceptar, string Cancelar);
    }

    public static class Plataforma
    {
        public static IPlataforma? Actual { get; set; }
    }
}
