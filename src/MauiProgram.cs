/*
 * Builds the MAUI app. It chains the toolkit, image-loading and barcode-reader extensions,
 * registers the two OpenSans fonts under aliases, and adds AppDbContext to dependency injection so
 * the App constructor can receive it.
 */
using App_Movil.SQLite;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core;
using FFImageLoading.Maui;
using Microsoft.Extensions.DependencyInjection;
using SimpleToolkit.Core;
using ZXing.Net.Maui.Controls;

namespace App_Movil
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .UseSimpleToolkit()
                .UseFFImageLoading()
                .UseMauiCommunityToolkit()
                .UseMauiCommunityToolkitCore()
                .ConfigureFonts(fonts =>
                {
                    // The second argument is the alias that styles use to pick this font file.
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                })
                .UseBarcodeReader();

            //Configuracion de SQLite
            builder.Services.AddDbContext<AppDbContext>();

            return builder.Build();
        }
    }
}
