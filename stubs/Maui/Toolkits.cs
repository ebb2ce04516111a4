// Stand-in for CommunityToolkit.Maui (+ .Core), FFImageLoading.Maui and SimpleToolkit.Core: the builder
// calls in MauiProgram and the popups the app opens and closes. A shown popup is handed to the host.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Platform;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Empty here; the toolkit's own call registers its handlers and services.
        /// </summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder)
        {
            return builder;
        }
    }
}

namespace CommunityToolkit.Maui.Core
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkitCore(this MauiAppBuilder builder)
        {
            return builder;
        }
    }
}

namespace CommunityToolkit.Maui.Behaviors
{
    public class IconTintColorBehavior
    {
    }
}

namespace CommunityToolkit.Maui.Extensions
{
    public static class ColorAnimationExtensions
    {
    }
}

namespace CommunityToolkit.Maui.Views
{
    public class Popup : Element
    {
        private TaskCompletionSource<object?>? Abierto_;

        internal Task<object?> Abrir()
        {
            Abierto_ = new TaskCompletionSource<object?>();
            Plataforma.Actual?.Mostrar(this);
            return Abierto_.Task;
        }

        public Task CloseAsync()
        {
            if (Abierto_ != null && !Abierto_.Task.IsCompleted)
            {
                Plataforma.Actual?.Cerrar(this);
                Abierto_.SetResult(null);
            }
            return Task.CompletedTask;
        }
    }

    public static class PopupExtensions
    {
        public static Task<object?> ShowPopupAsync(this Page page, Popup popup)
        {
            // The page argument is ignored. The task ends with null when CloseAsync runs, because
            // this stub's CloseAsync takes no result argument, unlike the toolkit's.
            return popup.Abrir();
        }
    }
}

namespace FFImageLoading.Maui
{
    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseFFImageLoading(this MauiAppBuilder builder)
        {
            return builder;
        }
    }
}

namespace SimpleToolkit.Core
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseSimpleToolkit(this MauiAppBuilder builder)
        {
            return builder;
        }
    }
}
