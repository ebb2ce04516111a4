/*
 * Sellers view model for supervisors. Datos refreshes the seller list through the API, reads it
 * back from the local SQLite table into ItemVendedor rows, and selects the first one.
 * DatosVendedor then fetches four status counts for the selected seller and publishes them to the
 * bound counters. Four commands open the chip list for one status of the selected seller. The
 * constructor only stores navigation; nothing here calls Datos or DatosVendedor, and DatosVendedor
 * needs the selection that Datos sets.
 */
using System.Windows.Input;
using App_Movil.SQLite.Model;
using App_Movil.View;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using System.Collections.ObjectModel;

namespace App_Movil.ViewModel
{
    public class VendedoresVM : BaseVM
    {
        /// <summary>
        /// Backing values for the four counters shown per seller; they stay at zero until
        /// DatosVendedor fills them.
        /// </summary>
        private int Pendiente_ { get; set; }
        private int Aceptado_ { get; set; }
        private int Rechazado_ { get; set; }
        private int Vendido_ { get; set; }
        /// <summary>
        /// Datos replaces this collection rather than clearing it; because the Vendedores setter
        /// compares references, each new collection raises PropertyChanged.
        /// </summary>
        private ObservableCollection<ItemVendedor> _Vendedores = new ObservableCollection<ItemVendedor>();
        private ItemVendedor VendedorSeleccionado_ { get; set; }
        public int Pendiente
        {
            get { return Pendiente_; }
            set
            {
                if (value != Pendiente)
                {
                    Pendiente_ = value;
                    OnPropertyChanged(nameof(Pendiente));
                }
            }
        }
        public int Aceptado
        {
            get { return Aceptado_; }
            set
            {
                if (value != Aceptado)
                {
                    Aceptado_ = value;
                    OnPropertyChanged(nameof(Aceptado));
                }
            }
        }
        public int Rechazado
        {
            get { return Rechazado_; }
            set
            {
                if (value != Rechazado)
                {
                    Rechazado_ = value;
                    OnPropertyChanged(nameof(Rechazado));
                }
            }
        }
        public int Vendido
        {
            get { return Vendido_; }
            set
            {
                if (value != Vendido)
                {
                    Vendido_ = value;
                    OnPropertyChanged(nameof(Vendido));
                }
            }
        }
        public ObservableCollection<ItemVendedor> Vendedores
        {
            get { return _Vendedores; }
            set
            {
                if(value != _Vendedores)
                {
                    _Vendedores = value;
                    OnPropertyChanged(nameof(Vendedores));
                }
            }
        }
        /// <summary>
        /// Changing the selection does not fetch counts by itself, so the counters keep the
        /// previous seller's numbers until DatosVendedor runs again.
        /// </summary>
        public ItemVendedor VendedorSeleccionado
        {
            get { return VendedorSeleccionado_; }
            set
            {
                if (value != VendedorSeleccionado_)
                {
                    VendedorSeleccionado_ = value;
                    OnPropertyChanged(nameof(VendedorSeleccionado));
                }
            }
        }
        public VendedoresVM(INavigation _Navigation)
        {
            this.Navigation = _Navigation;
            
        }
        public async void Datos()
        {
            // The new empty collection is bound before the API call, so the list shows empty while
            // loading, and calling Datos again does not append to the old rows.
            this.Vendedores = new ObservableCollection<ItemVendedor>();
            // The API call is awaited first, so the SQLite read below runs only after it
            // completes.
            await ApiFuncion.Vendedores();
            List<SQLite.Model.Vendedor> VD = await ApiFuncion.FuncionesSQLite.GetVendedores();
            foreach (SQLite.Model.Vendedor V in VD)
            {
                this.Vendedores.Add(new ItemVendedor
                {
                    Id = V.Id, 
                    Nombre = V.Nombre
                });
            }
            // With no sellers this yields null, which makes DatosVendedor and all four commands do
            // nothing.
            this.VendedorSeleccionado = this.Vendedores.FirstOrDefault();
        }
        public async void DatosVendedor()
        {
            if(this.VendedorSeleccionado != null)
            {
                // Counts come straight from the response for the seller's Id; a response with 3
                // pending and 5 sold sets Pendiente to 3 and Vendido to 5 and notifies both.
                Setting.ApiModel.Response.ResponseVendedoresDatos DatosVen = await ApiFuncion.VendedoresDatos(this.VendedorSeleccionado.Id);
                this.Pendiente = DatosVen.Pendientes;
                this.Aceptado = DatosVen.Aceptados;
                this.Rechazado = DatosVen.Rechazados;
                this.Vendido = DatosVen.Vendidos;
            }
        }
        public ICommand CommandPendiente
        {
            get
            {
                return new Command(async () =>
                {
                    // Each command opens ChipsVendedoresView with a lowercase status word and the
                    // selected seller's Id; the four differ only in that word.
                    if(Navigation != null && VendedorSeleccionado != null)
                    {
                        await Navigation.PushAsync(new ChipsVendedoresView("pendiente", this.VendedorSeleccionado.Id));
                    }
                });
            }
        }
        public ICommand CommandAceptado
        {
            get
            {
                return new Command(async () =>
                {
                    if (Navigation != null && VendedorSeleccionado != null)
                    {
                        await Navigation.PushAsync(new ChipsVendedoresView("aceptado", this.VendedorSeleccionado.Id));
                    }
                });
            }
        }
        public ICommand CommandRechazado
        {
            get
            {
                return new Command(async () =>
                {
                    if (Navigation != null && VendedorSeleccionado != null)
                    {
                        await Navigation.PushAsync(new ChipsVendedoresView("rechazado", this.VendedorSeleccionado.Id));
                    }
                });
            }
        }
        public ICommand CommandVendido
        {
            get
            {
                return new Command(async () =>
                {
                    if (Navigation != null && VendedorSeleccionado != null)
                    {
                        await Navigation.PushAsync(new ChipsVendedoresView("vendido", this.VendedorSeleccionado.Id));
                    }
                });
            }
        }
        /// <summary>
        /// Minimal list row holding the Id passed to the API and the chips view, and the Nombre
        /// shown.
        /// </summary>
        public class ItemVendedor
        {
            public int Id { get; set; }
            public string Nombre { get; set; } = string.Empty;
        }
    }
}
