/*
 * Shows one seller's chips for a given status, one page at a time. The constructor stores the
 * status and starts Datos, which loads the sellers and selects the one whose Id matches the
 * argument. EstablecerNavegacion and Listar do nothing until that selection exists. Listar calls
 * the API for the current page filtered by status and seller Id, reads the same page back from
 * SQLite, and keeps only each chip's Id, series and type. Paging moves PaginaActual between 1 and
 * PaginaUltima.
 */
using App_Movil.View;
using App_Movil.Popup;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace App_Movil.ViewModel
{
    public class ChipsVendedoresVM : BaseVM
    {
        /// <summary>
        /// Datos is async void and is not awaited, so the constructor returns before the sellers
        /// and VendedorSeleccionado are filled. Calls to EstablecerNavegacion or Listar made before
        /// Datos finishes return at once.
        /// </summary>
        public ChipsVendedoresVM(INavigation _Navigation, string Estatus, int IdVendedor)
        {
            Navigation = _Navigation;
            EstatusChip = Estatus;
            Datos(IdVendedor);
        }

        #region ListasChips
        public string EstatusChip
        {
            get { return EstatusChip_; }
            set
            {
                if (value != EstatusChip_)
                {
                    EstatusChip_ = value;
                    OnPropertyChanged();
                }
            }
        }
        public ObservableCollection<ItemChip> ListaChip
        {
            get { return ListaChip_; }
            set
            {
                if (value != ListaChip_)
                {
                    ListaChip_ = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Set by the constructor and passed as the status filter to both the API and SQLite
        /// queries.
        /// </summary>
        private string EstatusChip_ { get; set; } = string.Empty;
        private ObservableCollection<ItemChip> ListaChip_ { get; set; } = new ObservableCollection<ItemChip>();
        #endregion

        #region Visibilidad y Habilitar
        private bool HabilitarBoton_ { get; set; } = true;
        /// <summary>
        /// Starts true, so the paging commands ignore taps until a Listar call completes.
        /// </summary>
        private bool Cargando_ { get; set; } = true;
        public bool HabilitarBoton
        {
            get { return HabilitarBoton_; }
            set
            {
                if (value != HabilitarBoton_)
                {
                    HabilitarBoton_ = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool Cargando
        {
            get { return Cargando_; }
            set
            {
                if (value != Cargando_)
                {
                    Cargando_ = value;
                    OnPropertyChanged();
                }
            }
        }
        private bool MostrarLista_ { get; set; } = true;
        public bool MostrarLista
        {
            get { return MostrarLista_; }
            set
            {
                if (value != MostrarLista_)
                {
                    MostrarLista_ = value;
                    OnPropertyChanged();
                }
            }
        }
        private bool IsVisibleNav_;
        public bool IsVisibleNav
        {
            get { return IsVisibleNav_; }
            set
            {
                if (value != IsVisibleNav_)
                {
                    IsVisibleNav_ = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion

        #region Navegador
        private int PaginaActual_ = 1;
        public int PaginaActual
        {
            get { return PaginaActual_; }
            set
            {
                if (value != PaginaActual_)
                {
                    PaginaActual_ = value;
                    OnPropertyChanged();
                }
            }
        }
        private int PaginaUltima_ = 1;
        public int PaginaUltima
        {
            get { return PaginaUltima_; }
            set
            {
                if (value != PaginaUltima_)
                {
                    PaginaUltima_ = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion

        #region Metodos
        /// <summary>
        /// If no seller has the given Id, including the default 0, FirstOrDefault leaves
        /// VendedorSeleccionado null and the list stays empty. Items are added through the backing
        /// field, which already holds the new collection.
        /// </summary>
        public async void Datos(int IdVendedor = 0)
        {
            Vendedores = new ObservableCollection<ItemVendedor>();
            await ApiFuncion.Vendedores();
            var List = await ApiFuncion.FuncionesSQLite.GetVendedores();
            foreach (var Item in List)
            {
                _Vendedores.Add(new ItemVendedor()
                {
                    Id = Item.Id,
                    Nombre = Item.Nombre
                });
            }
            VendedorSeleccionado = Vendedores.FirstOrDefault(vd => vd.Id == IdVendedor);
        }
        /// <summary>
        /// Resets to page 1 and requests the page count for this status and seller, with empty
        /// strings for the other filters. Only an int reply is used: 0 is stored as 1, and the
        /// pager shows only for more than one page.
        /// </summary>
        public async void EstablecerNavegacion()
        {
            if (VendedorSeleccionado == null) return;
            PaginaActual = 1;
            var ReqChip = await ApiFuncion.Chips(false, 1, 1, "", EstatusChip, "", VendedorSeleccionado.Id);
            if (ReqChip is int TotalPaginas)
            {
                if (TotalPaginas == 0) TotalPaginas = 1;
                PaginaUltima = TotalPaginas;
                IsVisibleNav = TotalPaginas > 1;
            }
        }
        /// <summary>
        /// Returns without touching the loading flags when no seller is selected. Otherwise it
        /// clears the list, waits one second, fetches the page from the API, and rebuilds ListaChip
        /// from the SQLite rows for the same status, page and seller.
        /// </summary>
        public async void Listar(bool FirstLoad = false)
        {
            if (VendedorSeleccionado == null) return;
            ListaChip = new ObservableCollection<ItemChip>();
            MostrarLista = false;
            HabilitarBoton = false;
            Cargando = true;
            await Task.Delay(1000); //Simular carga
            await ApiFuncion.Chips(FirstLoad, PaginaActual, 0, "", EstatusChip, "", VendedorSeleccionado.Id);
            var List = await ApiFuncion.FuncionesSQLite.GetChip("", PaginaActual, EstatusChip, "", VendedorSeleccionado.Id);
            foreach (var Item in List)
            {
                ListaChip.Add(new ItemChip()
                {
                    Id = Item.Id,
                    SerieSIM = Item.SerieSIM,
                    Tipo = Item.Tipo
                });
            }
            Cargando = false;
            MostrarLista = true;
            HabilitarBoton = true;
        }
        #endregion
        #region Asignaciones
        private ItemVendedor? VendedorSeleccionado_ { get; set; }
        public ItemVendedor? VendedorSeleccionado
        {
            get { return VendedorSeleccionado_; }
            set
            {
                if (value != VendedorSeleccionado_)
                {
                    VendedorSeleccionado_ = value;
                    OnPropertyChanged();
                }
            }
        }
        private ObservableCollection<ItemVendedor> _Vendedores = new ObservableCollection<ItemVendedor>();
        public ObservableCollection<ItemVendedor> Vendedores
        {
            get { return _Vendedores; }
            set
            {
                if (value != _Vendedores)
                {
                    _Vendedores = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion

        #region Commands
        
        /// <summary>
        /// Steps back one page only when not loading and not already on page 1.
        /// </summary>
        public ICommand CommandAtras
        {
            get
            {
                return new Command(() =>
                {
                    if (!Cargando && (PaginaActual - 1) > 0)
                    {
                        PaginaActual--;
                        Listar();
                    }
                }, () => true);
            }
        }
        /// <summary>
        /// Advances only when not loading and a next page exists; for example, with PaginaUltima 1
        /// it never moves.
        /// </summary>
        public ICommand CommandSiguiente
        {
            get
            {
                return new Command(() =>
                {
                    if (!Cargando && (PaginaActual + 1) <= PaginaUltima)
                    {
                        PaginaActual++;
                        Listar();
                    }
                }, () => true);
            }
        }
        #endregion

        /// <summary>
        /// A lighter row holding only Id, series and type. The logo name is derived from Tipo on
        /// each read, and unknown types give an empty string.
        /// </summary>
        public class ItemChip
        {
            public string SerieSIM { get; set; } = string.Empty;
            public string Tipo { get; set; } = string.Empty;
            public long Id { get; set; }
            public string Imagen { get { return ElegirImagen(); } }
            private string ElegirImagen()
            {
                string Imagen = string.Empty;
                switch (Tipo)
                {
                    case "ATT":
                        Imagen = "brinebex_att_logo.png";
                        break;
                    case "MOVISTAR":
                        Imagen = "brinebex_movistar_logo.png";
                        break;
                    case "BAIT":
                        Imagen = "brinebex_bait_logo.png";
                        break;
                    default:
                        break;
                }
                return Imagen;
            }
        }
        /// <summary>
        /// Picker entry; Datos matches the constructor's seller Id against Id.
        /// </summary>
        public class ItemVendedor
        {
            public int Id { get; set; }
            public string Nombre { get; set; } = string.Empty;
        }
    }
}
