/*
 * Provides the shared base for the view models: it raises property-change notifications through
 * ObservableObject, exposes device and app details read once when the type is first used, and
 * holds per-instance navigation, application resources and an API helper. Its static helpers all
 * act on the first application window: they show alerts, open and close popups, and replace that
 * window's root page. When no application or window page exists, each helper does nothing, or
 * returns false, so callers need not check first.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls.Xaml;

namespace App_Movil.ViewModel
{
    public class BaseVM : ObservableObject
    {
        #region Propiedades Base

        /// <summary>
        /// These are static, so every derived view model shares the same values.
        /// </summary>
        public static readonly string OsName = Microsoft.Maui.Devices.DeviceInfo.Current.Platform.ToString();
        public static readonly string OsVersion = Microsoft.Maui.ApplicationModel.AppInfo.VersionString;
        public static readonly string OSAppBundle = Microsoft.Maui.ApplicationModel.AppInfo.BuildString;
        public static readonly string AppName = Microsoft.Maui.ApplicationModel.AppInfo.Name;
        /// <summary>
        /// Left null here; derived view models set it from their constructor argument.
        /// </summary>
        public INavigation? Navigation;
        /// <summary>
        /// Captured when the instance is created, so it is null if no Application exists at that
        /// moment.
        /// </summary>
        public ResourceDictionary? Resources = Application.Current?.Resources;
        public Setting.ApiMovil ApiFuncion = new Setting.ApiMovil();

        #endregion

        #region Funciones Base
        public static async Task DisplayAlert(string title, string message, string cancel)
        {
            var _MainPage = Application.Current?.Windows[0]?.Page;
            if (_MainPage is not null)
                await _MainPage.DisplayAlert(title, message, cancel);
        }
        /// <summary>
        /// Returns true for accept and false for cancel. It also returns false when there is no
        /// page to show the alert on.
        /// </summary>
        public static async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var _MainPage = Application.Current?.Windows[0]?.Page;
            if (_MainPage is not null)
                return (await _MainPage.DisplayAlert(title, message, accept, cancel));
            else
                return false;
        }
        /// <summary>
        /// This is async void, so callers cannot await it and their next lines run while the popup
        /// is still showing.
        /// </summary>
        public static async void ShowPop(CommunityToolkit.Maui.Views.Popup Ventana)
        {
            if (Application.Current?.Windows.Count > 0)
            {
                var _MainPage = Application.Current?.Windows.FirstOrDefault()?.Page;
                if (_MainPage is not null)
                    await _MainPage.ShowPopupAsync(Ventana);
            }
        }
        /// <summary>
        /// Checks that a window page exists, then closes the given popup directly rather than
        /// through that page.
        /// </summary>
        public static async void ClosePop(CommunityToolkit.Maui.Views.Popup Ventana)
        {
            if (Application.Current?.Windows.Count > 0)
            {
                var Page = Application.Current.Windows[0].Page;
                if (Page != null)
                    await Ventana.CloseAsync ();
            }
        }
        /// <summary>
        /// Replaces the whole content of the first window. The overloads below do the same for a
        /// Shell or NavigationPage.
        /// </summary>
        public static void SetWindow(ContentPage Pagina)
        {
            if (Application.Current?.Windows.Count > 0)
            {
                Application.Current.Windows[0].Page = Pagina;
            }
        }
        public static void SetWindow(Shell Pagina)
        {
            if (Application.Current?.Windows.Count > 0)
            {
                Application.Current.Windows[0].Page = Pagina;
            }
        }
        public static void SetNavigation(NavigationPage Navegacion)
        {
            if (Application.Current?.Windows.Count > 0)
            {
                Application.Current.Windows[0].Page = Navegacion;
            }
        }
        #endregion
    }
}
