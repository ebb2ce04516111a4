// Stand-in for MAUI's Android host: builds the app with MauiProgram.CreateMauiApp(), creates its window and
// signals it created (so App.OnStart runs), prints what the app shows (pages, popups, alerts and the changes
// of their values) and carries out the person's lines:
//   an alert's button text | Name=value | Lista[i].Name=value | Name (a command) | back | tab Route |
//   scan CODE | theme Dark | theme Light
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using System.Xml.Linq;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Platform;

namespace Host
{
    public sealed class Anfitrion : IPlataforma
    {
        private sealed class AlertaPendiente
        {
            public string Aceptar = string.Empty;
            public string Cancelar = string.Empty;
            public TaskCompletionSource<bool> Respuesta = new TaskCompletionSource<bool>();
        }

        private readonly Action<string> Escribir_;
        private readonly List<AlertaPendiente> Pendientes_ = new List<AlertaPendiente>();
        private readonly List<object> Popups_ = new List<object>();
        private readonly HashSet<object> Observadas_ = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private Dispatcher? Principal_;

        public Anfitrion(Action<string> Escribir)
        {
            Escribir_ = Escribir;
        }

        public List<string> Alertas { get; } = new List<string>();
        public DateTime UltimaSalida { get; private set; } = DateTime.Now;
        public Application? App { get; private set; }
        public Page? Pagina => App?.Windows.FirstOrDefault()?.PaginaVisible;
        public Popup? PopupAbierto
        {
            get
            {
                lock (Popups_)
                {
                    return Popups_.LastOrDefault() as Popup;
                }
            }
        }
        public object? Modelo => PopupAbierto?.BindingContext ?? Pagina?.BindingContext;

        public void Iniciar()
        {
            Principal_?.Detener();
            Principal_ = new Dispatcher(Error => Imprimir("error: " + Error));
            Dispatcher.Principal = Principal_;
            Plataforma.Actual = this;
            lock (Popups_)
            {
                Popups_.Clear();
            }
            EnPrincipal(() =>
            {
                MauiApp Maui = App_Movil.MauiProgram.CreateMauiApp();
                IApplication Aplicacion = Maui.Services.GetRequiredService<IApplication>();
                App = (Application)Aplicacion;
                // Only Created is signalled on the new window; a device's MAUI host also raises
                // Activated and the later lifecycle events.
                Aplicacion.CreateWindow(null).Created();
            });
        }

        public void Detener()
        {
            Principal_?.Detener();
        }

        // A line of the person's; false when it matched nothing on the screen.
        public bool Ejecutar(string Linea)
        {
            Linea = Linea.Trim();
            AlertaPendiente? Pendiente;
            lock (Pendientes_)
            {
                Pendiente = Pendientes_.FirstOrDefault(al => al.Aceptar == Linea || al.Cancelar == Linea);
                if (Pendiente != null)
                {
                    Pendientes_.Remove(Pendiente);
                }
            }
            if (Pendiente != null)
            {
                Imprimir("> " + Linea);
                Pendiente.Respuesta.SetResult(Pendiente.Aceptar == Linea);
                return true;
            }
            bool Hecho = false;
            EnPrincipal(() =>
            {
                Action? Toque = Tocar(Linea);
                if (Toque != null)
                {
                    Imprimir("> " + Linea);
                    Toque();
                    Hecho = true;
                }
            });
            return Hecho;
        }

        private Action? Tocar(string Linea)
        {
            string[] Partes = Linea.Split(' ', 2);
            switch (Partes[0])
            {
                case "back":
                    return () =>
                    {
                        if (PopupAbierto is Popup Abierto)
                        {
                            Abierto.CloseAsync();
                        }
                        else
                        {
                            Pagina?.Navigation.PopAsync();
                        }
                    };
                case "tab":
                    return Shell.Current == null ? null : () => Shell.Current.GoToAsync("//" + Partes[1], false);
                case "scan":
                    return () => ZXing.Net.Maui.Camara.Mostrar(Partes[1]);
                case "theme":
                    return () => App!.UserAppTheme = Enum.Parse<AppTheme>(Partes[1], true);
            }
            object? Vm = Modelo;
            if (Vm == null)
            {
                return null;
            }
            int Igual = Linea.IndexOf('=');
            if (Igual < 0)
            {
                return Vm.GetType().GetProperty(Linea)?.GetValue(Vm) is ICommand Comando ? () => Comando.Execute(null) : null;
            }
            string Nombre = Linea.Substring(0, Igual);
            string Texto = Linea.Substring(Igual + 1);
            int Corchete = Nombre.IndexOf('[');
            if (Corchete > 0)
            {
                string Lista = Nombre.Substring(0, Corchete);
                int Indice = int.Parse(Nombre.Substring(Corchete + 1, Nombre.IndexOf(']') - Corchete - 1));
                string Propiedad = Nombre.Substring(Nombre.IndexOf("].") + 2);
                if (Vm.GetType().GetProperty(Lista)?.GetValue(Vm) is not IList Items || Indice >= Items.Count)
                {
                    return null;
                }
                object Item = Items[Indice]!;
                PropertyInfo? DelItem = Item.GetType().GetProperty(Propiedad);
                if (DelItem == null || !Convertir(Vm, DelItem, Texto, out object? ValorItem))
                {
                    return null;
                }
                return () => Pagina?.Tocar(Lista, Item, Propiedad, ValorItem);
            }
            PropertyInfo? DelModelo = Vm.GetType().GetProperty(Nombre);
            if (DelModelo == null || !DelModelo.CanWrite || !Convertir(Vm, DelModelo, Texto, out object? Valor))
            {
                return null;
            }
            return () => DelModelo.SetValue(Vm, Valor);
        }

        // A value as the person picks it: text, a number, a switch, or an item of a list shown.
        private static bool Convertir(object Vm, PropertyInfo Propiedad, string Texto, out object? Valor)
        {
            Type Tipo = Nullable.GetUnderlyingType(Propiedad.PropertyType) ?? Propiedad.PropertyType;
            if (Tipo == typeof(string))
            {
                Valor = Texto;
            }
            else if (Tipo.IsPrimitive || Tipo.IsEnum)
            {
                Valor = Tipo.IsEnum ? Enum.Parse(Tipo, Texto, true) : Convert.ChangeType(Texto, Tipo);
            }
            else
            {
                Valor = Vm.GetType().GetProperties().Select(pr => pr.GetValue(Vm)).OfType<IEnumerable>().Where(en => en is not string)
                    .SelectMany(en => en.Cast<object>()).FirstOrDefault(it => Tipo.IsInstanceOfType(it) && it.GetType().GetProperties().Any(pr => pr.PropertyType == typeof(string) && (string?)pr.GetValue(it) == Texto));
            }
            return Valor != null;
        }

        private void EnPrincipal(Action Trabajo)
        {
            Principal_!.DispatchAsync(() =>
            {
                Trabajo();
                return Task.CompletedTask;
            }).Wait();
        }

        #region IPlataforma
        public void Mostrar(object Vista)
        {
            if (Vista is Popup)
            {
                lock (Popups_)
                {
                    Popups_.Add(Vista);
                }
            }
            Imprimir("== " + (Vista is Popup ? "popup " : string.Empty) + Vista.GetType().Name + " " + Describir(Vista is Element El ? El.BindingContext : null));
            if (Vista is Element Elemento && Elemento.BindingContext is INotifyPropertyChanged Vm && Vista is not Shell)
            {
                Vm.PropertyChanged -= Cambio;
                Vm.PropertyChanged += Cambio;
                foreach (PropertyInfo Propiedad in Vm.GetType().GetProperties())
                {
                    Observar(Vm, Propiedad.Name, Propiedad.GetValue(Vm));
                }
            }
        }

        // Items added to a list shown by the page.
        private void Observar(object Vm, string Nombre, object? Valor)
        {
            if (Valor is INotifyCollectionChanged Coleccion && Observadas_.Add(Coleccion))
            {
                Coleccion.CollectionChanged += (Sender, Evento) =>
                {
                    if (Vm == Modelo || Vm == Pagina?.BindingContext)
                    {
                        foreach (object? Item in Evento.NewItems ?? Array.Empty<object>())
                        {
                            Imprimir("   " + Nombre + " + " + Formato(Item));
                        }
                    }
                };
            }
        }

        public void Cerrar(object Vista)
        {
            lock (Popups_)
            {
                Popups_.Remove(Vista);
            }
            Imprimir("== popup closed " + Vista.GetType().Name);
        }

        public Task<bool> Alerta(string Titulo, string Mensaje, string? Aceptar, string Cancelar)
        {
            lock (Alertas)
            {
                Alertas.Add(Mensaje);
            }
            Imprimir("!! " + Titulo + ": " + Mensaje + " [" + (Aceptar == null ? Cancelar : Aceptar + " / " + Cancelar) + "]");
            // An alert with only a cancel button completes at once with false here, while on a
            // device the alert's task completes only after that button is tapped.
            if (Aceptar == null)
            {
                return Task.FromResult(false);
            }
            AlertaPendiente Nueva = new AlertaPendiente { Aceptar = Aceptar, Cancelar = Cancelar };
            lock (Pendientes_)
            {
                Pendientes_.Add(Nueva);
            }
            return Nueva.Respuesta.Task;
        }
        #endregion

        private void Cambio(object? Sender, PropertyChangedEventArgs Evento)
        {
            if (Sender == Modelo || Sender == Pagina?.BindingContext)
            {
                object? Valor = Sender!.GetType().GetProperty(Evento.PropertyName ?? string.Empty)?.GetValue(Sender);
                Imprimir("   " + Evento.PropertyName + " = " + Formato(Valor));
                Observar(Sender, Evento.PropertyName!, Valor);
            }
        }

        private void Imprimir(string Texto)
        {
            UltimaSalida = DateTime.Now;
            Escribir_(Texto);
        }

        private static string Describir(object? Objeto)
        {
            if (Objeto == null)
            {
                return "{}";
            }
            IEnumerable<string> Valores = Objeto.GetType().GetProperties().Where(pr => !typeof(ICommand).IsAssignableFrom(pr.PropertyType) && pr.GetIndexParameters().Length == 0)
                .Select(pr => pr.Name + "=" + Formato(pr.GetValue(Objeto)));
            return "{" + string.Join(", ", Valores) + "}";
        }

        private static string Formato(object? Valor)
        {
            switch (Valor)
            {
                case null:
                    return "null";
                case string Texto:
                    return Texto;
                case Color Colorido:
                    return Colorido.ToArgbHex();
                case XNode Nodo:
                    return "(xml)";
                case IEnumerable Lista:
                    return "[" + string.Join(", ", Lista.Cast<object?>().Select(Formato)) + "]";
            }
            return Valor.GetType().IsPrimitive || Valor.GetType().IsEnum || Valor is decimal ? Valor.ToString()! : Describir(Valor);
        }
    }
}
