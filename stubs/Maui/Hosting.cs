// Stand-in for the hosting side of Microsoft.Maui (Microsoft.Maui, .Hosting, .Controls.Hosting): the app
// builder that MauiProgram calls and the window contract that the host stand-in drives.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui
{
    public interface IActivationState
    {
    }

    /// <summary>
    /// MAUI's IWindow also declares the title, page and lifecycle members such as Activated and
    /// Destroying; here only Created exists.
    /// </summary>
    public interface IWindow
    {
        void Created();
    }

    public interface IApplication
    {
        IWindow CreateWindow(IActivationState? activationState);
    }
}

namespace Microsoft.Maui.Hosting
{
    public interface IFontCollection
    {
        IFontCollection AddFont(string filename, string? alias = null);
    }

    public sealed class MauiApp
    {
        private MauiApp(IServiceProvider Servicios)
        {
            Services = Servicios;
        }

        public IServiceProvider Services { get; }

        public static MauiAppBuilder CreateBuilder()
        {
            return new MauiAppBuilder();
        }

        internal static MauiApp Crear(IServiceCollection Servicios)
        {
            return new MauiApp(Servicios.BuildServiceProvider());
        }
    }

    public sealed class MauiAppBuilder : IFontCollection
    {
        private readonly Dictionary<string, string> Fuentes_ = new Dictionary<string, string>();

        public IServiceCollection Services { get; } = new ServiceCollection();

        public MauiAppBuilder ConfigureFonts(Action<IFontCollection> configureDelegate)
        {
            configureDelegate(this);
            return this;
        }

        public IFontCollection AddFont(string filename, string? alias = null)
        {
            // The font file is never read; only the file name is kept, under its alias or its own
            // name.
            Fuentes_[alias ?? filename] = filename;
            return this;
        }

        public MauiApp Build()
        {
            return MauiApp.Crear(Services);
        }
    }
}

namespace Microsoft.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder) where TApp : class, IApplication
        {
            builder.Services.AddSingleton<IApplication, TApp>();
            return builder;
        }
    }
}
