/*
 * Sets up the application object: it keeps the injected database context, picks a light or dark
 * color dictionary from the system theme and swaps it again whenever that theme changes. On start
 * it applies database migrations, and the first window opens on the start view.
 */
using Microsoft.EntityFrameworkCore;

namespace App_Movil
{
    public partial class App : Application
    {
        private readonly SQLite.AppDbContext Context;
        public App(SQLite.AppDbContext _Context)
        {
            InitializeComponent();
            Context = _Context;
            AplicarTema();
            RequestedThemeChanged += OnRequestedThemeChanged;
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Applies any pending EF Core migrations so the SQLite schema matches the model before
            // pages read data.
            Context.Database.Migrate();
        }

        protected override Window CreateWindow(IActivationState? activationState)
        {
            return new Window(new View.InicioView());
        }

        private void OnRequestedThemeChanged(Object? Sender, AppThemeChangedEventArgs Event)
        {
            AplicarTema();
        }

        private void AplicarTema()
        {
            AppTheme TemaActual = RequestedTheme;
            ICollection<ResourceDictionary> MergedDictionaries = Resources.MergedDictionaries;

            if (MergedDictionaries is not null)
            {
                // Clearing first stops dictionaries from piling up, since this runs again on every
                // theme change.
                MergedDictionaries.Clear();

                if (TemaActual == AppTheme.Dark)
                {
                    MergedDictionaries.Add(new App_Movil.Resources.Styles.ColorsDark());
                }
                else
                {
                    // Light and Unspecified both land here, so light is the fallback.
                    MergedDictionaries.Add(new App_Movil.Resources.Styles.ColorsLight());
                }
            }
        }
    }
}
