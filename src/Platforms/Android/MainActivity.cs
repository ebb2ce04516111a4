/*
 * Android entry activity for the MAUI app, shown with the splash theme and locked to portrait
 * orientation.
 */
using Android.App;
using Android.Content.PM;

namespace App_Movil
{
    /// <summary>
    /// Listing these configuration changes lets the activity handle rotation, resizing and UI mode
    /// changes without Android recreating it.
    /// </summary>
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : MauiAppCompatActivity
    {
    }
}
