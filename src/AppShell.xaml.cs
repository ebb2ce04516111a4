/*
 * Registers two chip pages as routes and, on first appearing, switches through the Escanear route
 * before settling on Inicio.
 */
namespace App_Movil
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
            Routing.RegisterRoute(nameof(View.ChipsAsignadosView), typeof(View.ChipsAsignadosView));
            Routing.RegisterRoute(nameof(View.ChipsVendidosView), typeof(View.ChipsVendidosView));
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await Dispatcher.DispatchAsync(async () =>
            {
                // Both jumps pass false, so they run without animation, and the shell ends up on
                // Inicio.
                await Shell.Current.GoToAsync("//Escanear", false);
                await Shell.Current.GoToAsync("//Inicio", false);
            });
        }
    }
}
