// Stand-in for Microsoft.Maui.Controls (not served by any registry here): the pages, Shell, window,
// application, resources and commands that App_Movil calls, doing plainly what the app relies on.
// Showing a page, a popup or an alert is handed to the host through Microsoft.Maui.Platform.Plataforma.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Platform;

namespace Microsoft.Maui.Controls
{
    public class BindableObject
    {
        private object? BindingContext_;
        /// <summary>
        /// A value set here reaches only this object: no child element inherits it, unlike MAUI,
        /// where children take their parent's BindingContext.
        /// </summary>
        public object? BindingContext
        {
            get { return BindingContext_; }
            set
            {
                BindingContext_ = value;
                OnBindingContextChanged();
            }
        }
        public IDispatcher Dispatcher => Microsoft.Maui.Dispatching.Dispatcher.Principal;
        protected virtual void OnBindingContextChanged()
        {
        }
    }

    public class Element : BindableObject
    {
        public Element? Parent { get; set; }
    }

    public class VisualElement : Element
    {
        private bool Cargado_;
        public event EventHandler? Loaded;
        internal void Cargar()
        {
            if (!Cargado_)
            {
                Cargado_ = true;
                Loaded?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class View : VisualElement
    {
    }

    /// <summary>
    /// Image, Entry and CollectionView are empty here, with none of MAUI's members such as Source,
    /// Text or ItemsSource.
    /// </summary>
    public class Image : View
    {
    }

    public class Entry : View
    {
    }

    public class CollectionView : View
    {
    }

    public class CheckedChangedEventArgs : EventArgs
    {
        public CheckedChangedEventArgs(bool value)
        {
            Value = value;
        }
        public bool Value { get; }
    }

    // What CheckBox and RadioButton share here: a value that a touch switches, and its event.
    public abstract class Marcable : View
    {
        private bool IsChecked_;
        public event EventHandler<CheckedChangedEventArgs>? CheckedChanged;
        public bool IsChecked
        {
            get { return IsChecked_; }
            set
            {
                if (value != IsChecked_)
                {
                    IsChecked_ = value;
                    CheckedChanged?.Invoke(this, new CheckedChangedEventArgs(value));
                }
            }
        }
    }

    public class CheckBox : Marcable
    {
    }

    public class RadioButton : Marcable
    {
    }

    public class Picker : View
    {
        private object? SelectedItem_;
        public event EventHandler? SelectedIndexChanged;
        public object? SelectedItem
        {
            get { return SelectedItem_; }
            set
            {
                if (value != SelectedItem_)
                {
                    SelectedItem_ = value;
                    SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }

    public class Page : VisualElement
    {
        private readonly List<Enlace> Enlaces_ = new List<Enlace>();
        internal readonly List<Page> Pila_ = new List<Page>();

        public Page()
        {
            Navigation = new Navegacion(this);
        }

        public INavigation Navigation { get; }

        protected virtual void OnAppearing()
        {
        }

        internal virtual void Aparecer()
        {
            Cargar();
            OnAppearing();
            Plataforma.Actual?.Mostrar(this);
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            return Plataforma.Actual?.Alerta(title, message, null, cancel) ?? Task.FromResult(false);
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return Plataforma.Actual?.Alerta(title, message, accept, cancel) ?? Task.FromResult(false);
        }

        #region Enlaces de la XAML
        // What the XAML build step joins for an element that has no x:Name: its event handler, raised when the
        // bound value changes (Lista null: a property of the page's BindingContext; else of an item of that list).
        private sealed class Enlace
        {
            public string? Lista;
            public string Propiedad = string.Empty;
            public string PropiedadElemento = string.Empty;
            public Func<BindableObject> Crear = null!;
            public BindableObject? Elemento;
        }

        public void Enlazar(string? Lista, string Propiedad, string PropiedadElemento, Func<BindableObject> Crear)
        {
            Enlaces_.Add(new Enlace { Lista = Lista, Propiedad = Propiedad, PropiedadElemento = PropiedadElemento, Crear = Crear });
        }

        protected override void OnBindingContextChanged()
        {
            if (BindingContext is INotifyPropertyChanged Modelo)
            {
                Modelo.PropertyChanged += (Sender, Evento) =>
                {
                    foreach (Enlace E in Enlaces_.Where(en => en.Lista == null && en.Propiedad == Evento.PropertyName))
                    {
                        E.Elemento ??= E.Crear();
                        Pasar(E, E.Elemento, Sender!);
                    }
                };
            }
        }

        // A touch on an item of a list shown by the page: its element shows what the item holds, then takes the
        // new value, which the two-way binding hands to the item before the element's event is raised.
        public void Tocar(string Lista, object Item, string Propiedad, object? Valor)
        {
            List<(Enlace, BindableObject)> Elementos = Enlaces_.Where(en => en.Lista == Lista && en.Propiedad == Propiedad).Select(en =>
            {
                BindableObject Elemento = en.Crear();
                Pasar(en, Elemento, Item);
                return (en, Elemento);
            }).ToList();
            Item.GetType().GetProperty(Propiedad)!.SetValue(Item, Valor);
            foreach ((Enlace E, BindableObject Elemento) in Elementos)
            {
                Elemento.GetType().GetProperty(E.PropiedadElemento)!.SetValue(Elemento, Valor);
            }
        }

        private static void Pasar(Enlace E, BindableObject Elemento, object Fuente)
        {
            Elemento.BindingContext = Fuente;
            object? Valor = Fuente.GetType().GetProperty(E.Propiedad)?.GetValue(Fuente);
            Elemento.GetType().GetProperty(E.PropiedadElemento)!.SetValue(Elemento, Valor);
        }
        #endregion
    }

    public class ContentPage : Page
    {
    }

    public class NavigationPage : Page
    {
    }

    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        Task PushAsync(Page page);
        Task<Page?> PopAsync();
    }

    // A page's navigation: pushes onto the stack of whatever shows the page (a Shell tab, or the window).
    internal sealed class Navegacion : INavigation
    {
        private readonly Page Pagina_;
        public Navegacion(Page Pagina)
        {
            Pagina_ = Pagina;
        }

        private List<Page> Pila => (Pagina_.Parent as ShellContent)?.Pila_ ?? (Pagina_.Parent as Window)?.Pila_ ?? Pagina_.Pila_;

        public IReadOnlyList<Page> NavigationStack => Pila;

        public Task PushAsync(Page page)
        {
            page.Parent = Pagina_.Parent;
            Pila.Add(page);
            page.Aparecer();
            return Task.CompletedTask;
        }

        public Task<Page?> PopAsync()
        {
            if (Pila.Count < 2)
            {
                return Task.FromResult<Page?>(null);
            }
            Page Ultima = Pila[^1];
            Pila.RemoveAt(Pila.Count - 1);
            Pila[^1].Aparecer();
            return Task.FromResult<Page?>(Ultima);
        }
    }

    public class DataTemplate
    {
        private readonly Type Tipo_;
        public DataTemplate(Type type)
        {
            Tipo_ = type;
        }
        public object CreateContent()
        {
            return Activator.CreateInstance(Tipo_)!;
        }
    }

    public class ShellContent : Element
    {
        internal readonly List<Page> Pila_ = new List<Page>();
        public string Title { get; set; } = string.Empty;
        public string Route { get; set; } = string.Empty;
        public DataTemplate? ContentTemplate { get; set; }
    }

    public static class Routing
    {
        private static readonly Dictionary<string, Type> Rutas_ = new Dictionary<string, Type>();
        public static void RegisterRoute(string route, Type type)
        {
            Rutas_[route] = type;
        }
    }

    public class Shell : Page
    {
        private ShellContent? Actual_;
        public static Shell? Current => Application.Current?.Windows.FirstOrDefault()?.Page as Shell;
        public IList<ShellContent> Items { get; } = new List<ShellContent>();
        public Page? CurrentPage => Actual_?.Pila_.LastOrDefault();

        internal override void Aparecer()
        {
            Cargar();
            OnAppearing();
            if (Items.Count > 0)
            {
                Mostrar(Actual_ ?? Items[0]);
            }
        }

        // As on a phone, navigation touches the views, so it fails off the main thread.
        public Task GoToAsync(string state, bool animate)
        {
            if (Dispatcher.IsDispatchRequired)
            {
                throw new InvalidOperationException("Shell navigation must run on the main thread.");
            }
            return Dispatcher.DispatchAsync(() =>
            {
                string Ruta = state.TrimStart('/');
                // Only a ShellContent whose Route equals the path, leading slashes dropped, is
                // shown, and animate is ignored. A route given to Routing.RegisterRoute is never
                // pushed, and an unknown route does nothing. MAUI pushes registered route pages
                // and throws for a route it cannot resolve.
                ShellContent? Contenido = Items.FirstOrDefault(it => it.Route == Ruta);
                if (Contenido != null)
                {
                    Mostrar(Contenido);
                }
                return Task.CompletedTask;
            });
        }

        private void Mostrar(ShellContent Contenido)
        {
            Actual_ = Contenido;
            if (Contenido.Pila_.Count == 0 && Contenido.ContentTemplate?.CreateContent() is Page Pagina)
            {
                Pagina.Parent = Contenido;
                Contenido.Pila_.Add(Pagina);
            }
            CurrentPage?.Aparecer();
        }
    }

    public class Window : Element, IWindow
    {
        private Page? Page_;
        private bool Creada_;
        internal readonly List<Page> Pila_ = new List<Page>();

        public Window(Page page)
        {
            Page = page;
        }

        public Page? Page
        {
            get { return Page_; }
            set
            {
                Page_ = value;
                Pila_.Clear();
                if (value != null)
                {
                    value.Parent = this;
                    Pila_.Add(value);
                    if (Creada_)
                    {
                        value.Aparecer();
                    }
                }
            }
        }

        // What the person sees now: the Shell's current page, or the top of the window's stack.
        public Page? PaginaVisible => Page is Shell Concha ? Concha.CurrentPage : Pila_.LastOrDefault();

        void IWindow.Created()
        {
            Creada_ = true;
            (Parent as Application)?.Iniciar(this);
            Page?.Aparecer();
        }
    }

    public class AppThemeChangedEventArgs : EventArgs
    {
        public AppThemeChangedEventArgs(AppTheme appTheme)
        {
            RequestedTheme = appTheme;
        }
        public AppTheme RequestedTheme { get; }
    }

    public class Application : Element, IApplication
    {
        private readonly List<Window> Windows_ = new List<Window>();
        private AppTheme UserAppTheme_ = AppTheme.Unspecified;

        public Application()
        {
            Current = this;
        }

        public static Application? Current { get; set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public IReadOnlyList<Window> Windows => Windows_;
        /// <summary>
        /// With UserAppTheme unspecified this gives Light, whereas MAUI gives the device's current
        /// theme.
        /// </summary>
        public AppTheme RequestedTheme => UserAppTheme_ == AppTheme.Unspecified ? AppTheme.Light : UserAppTheme_;
        public event EventHandler<AppThemeChangedEventArgs>? RequestedThemeChanged;

        public AppTheme UserAppTheme
        {
            get { return UserAppTheme_; }
            set
            {
                AppTheme Anterior = RequestedTheme;
                UserAppTheme_ = value;
                if (RequestedTheme != Anterior)
                {
                    RequestedThemeChanged?.Invoke(this, new AppThemeChangedEventArgs(RequestedTheme));
                }
            }
        }

        protected virtual void OnStart()
        {
        }

        protected virtual Window CreateWindow(IActivationState? activationState)
        {
            throw new NotImplementedException();
        }

        IWindow IApplication.CreateWindow(IActivationState? activationState)
        {
            Window Ventana = CreateWindow(activationState);
            Ventana.Parent = this;
            Windows_.Add(Ventana);
            return Ventana;
        }

        internal void Iniciar(Window Ventana)
        {
            if (Windows_.FirstOrDefault() == Ventana)
            {
                OnStart();
            }
        }
    }

    /// <summary>
    /// The inherited indexer and TryGetValue see only this dictionary's own keys and never its
    /// MergedDictionaries, which MAUI's ResourceDictionary also searches.
    /// </summary>
    public class ResourceDictionary : Dictionary<string, object>
    {
        public ICollection<ResourceDictionary> MergedDictionaries { get; } = new Collection<ResourceDictionary>();
    }

    public class Command : ICommand
    {
        private readonly Action Ejecutar_;
        private readonly Func<bool>? PuedeEjecutar_;

        public Command(Action execute)
        {
            Ejecutar_ = execute;
        }

        public Command(Action execute, Func<bool> canExecute)
        {
            Ejecutar_ = execute;
            PuedeEjecutar_ = canExecute;
        }

        public event EventHandler? CanExecuteChanged
        {
            // Handlers added here are dropped and the event never fires, unlike MAUI's Command,
            // which raises it from ChangeCanExecute.
            add { }
            remove { }
        }

        public bool CanExecute(object? parameter)
        {
            return PuedeEjecutar_?.Invoke() ?? true;
        }

        public void Execute(object? parameter)
        {
            Ejecutar_();
        }
    }
}
