/*
 * Backs a paged list of sold chips filtered by a chip type. EstablecerNavegacion asks the API for
 * a page count, then sets the page range and whether the paging controls show. Listar calls the
 * API for the current page, reads that page back from the local SQLite store and fills ListaChip
 * with ItemChip rows. The back and next commands keep PaginaActual within 1..PaginaUltima and call
 * Listar again. Every property setter raises change notification only when the value actually
 * differs.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using App_Movil.SQLite.Model;
using Microsoft.Maui.Controls;

namespace App_Movil.ViewModel
{
    public class ChipsVendidosVM : BaseVM
    {
        private string TipoChip_ = "";
        private ObservableCollection<ItemChip> ListaChip_ { get; set; } = new ObservableCollection<ItemChip>();
        private bool HabilitarBoton_ { get; set; } = true;
        /// <summary>
        /// Starts true, so both paging commands do nothing until the first Listar call finishes and
        /// clears it.
        /// </summary>
        private bool Cargando_ { get; set; } = true;
        private bool MostrarLista_ { get; set; } = true;
        /// <summary>
        /// Stays hidden until EstablecerNavegacion finds more than one page.
        /// </summary>
        private bool IsVisibleNav_ = false;
        /// <summary>
        /// Pages are 1-based. Both values start at 1, so a single-page list needs no setup.
        /// </summary>
        private int PaginaActual_ = 1;
        private int PaginaUltima_ = 1;
        public string TipoChip
        {
            get { return TipoChip_; }
            set
            {
                if (value != TipoChip)
                {
                    TipoChip_ = value;
                    OnPropertyChanged(nameof(TipoChip));
                }
            }
        }

        public ObservableCollection<ItemChip> ListaChip
        {
            get { return ListaChip_; }
            set
            {
                if (value != ListaChip)
                {
                    ListaChip_ = value;
                    OnPropertyChanged(nameof(ListaChip));
                }
            }
        }

        public bool HabilitarBoton
        {
            get { return HabilitarBoton_; }
            set
            {
                if (value != HabilitarBoton)
                {
                    HabilitarBoton_ = value;
                    OnPropertyChanged(nameof(HabilitarBoton));
                }
            }
        }
        public bool Cargando
        {
            get { return Cargando_; }
            set
            {
                if (value != Cargando)
                {
                    Cargando_ = value;
                    OnPropertyChanged(nameof(Cargando));
                }
            }
        }
        public bool MostrarLista
        {
            get { return MostrarLista_; }
            set
            {
                if (value != MostrarLista)
                {
                    MostrarLista_ = value;
                    OnPropertyChanged(nameof(MostrarLista));
                }
            }
        }
        public bool IsVisibleNav
        {
            get { return IsVisibleNav_; }
            set
            {
                if (value != IsVisibleNav)
                {
                    IsVisibleNav_ = value;
                    OnPropertyChanged(nameof(IsVisibleNav));
                }
            }
        }
        public int PaginaActual
        {
            get { return PaginaActual_; }
            set
            {
                if (value != PaginaActual)
                {
                    PaginaActual_ = value;
                    OnPropertyChanged(nameof(PaginaActual));
                }
            }
        }
        public int PaginaUltima
        {
            get { return PaginaUltima_; }
            set
            {
                if (value != PaginaUltima)
                {
                    PaginaUltima_ = value;
                    OnPropertyChanged(nameof(PaginaUltima));
                }
            }
        }
        public ChipsVendidosVM(INavigation _Navigation)
        {
            this.Navigation = _Navigation;
        }
        public async void EstablecerNavegacion()
        {
            // The result counts as a total page count only when it is an int; any other result
            // type leaves the paging state untouched. The page arguments here are fixed at 1,
            // whatever PaginaActual holds.
            object ReqChip = await ApiFuncion.Chips(false, 1, 1, this.TipoChip, "vendido", string.Empty, 0);
            if (ReqChip is int TotalPaginas)
            {
                // Zero pages keeps the current values. Example: 3 pages sets PaginaActual to 1 and
                // PaginaUltima to 3 and shows navigation, while 1 page sets both to 1 and hides
                // it.
                if (TotalPaginas == 0) { return; }
                this.PaginaActual = 1;
                this.PaginaUltima = TotalPaginas;
                this.IsVisibleNav = TotalPaginas > 1;
            }
        }
        /// <summary>
        /// Because this is async void, the commands cannot await it. The Cargando flag is what
        /// stops a second load from starting while one is running.
        /// </summary>
        public async void Listar(bool FirstLoad = false)
        {
            // A new collection is assigned rather than cleared, which raises ListaChip's change
            // notification so the bound list switches to the empty one at once.
            this.ListaChip = new ObservableCollection<ItemChip>();
            this.MostrarLista = false;
            this.HabilitarBoton = false;
            this.Cargando = true;
            await Task.Delay(1000);
            // Its return value is not used. The rows shown come from the local SQLite query that
            // follows, for the same type, page and status.
            await ApiFuncion.Chips(FirstLoad, PaginaActual, 0, this.TipoChip, "vendido", string.Empty, 0);
            List<SQLite.Model.Chip> Chips = await ApiFuncion.FuncionesSQLite.GetChip(this.TipoChip, this.PaginaActual, "vendido", string.Empty, 0);
            foreach (SQLite.Model.Chip VC in Chips)
            {
                ListaChip.Add(new ItemChip
                {
                    Id = VC.Id,
                    SerieSIM = VC.SerieSIM,
                    Tipo = VC.Tipo
                });
            }
            // The flags are restored only after every row has been added.
            this.Cargando = false;
            this.MostrarLista = true;
            this.HabilitarBoton = true;
        }
        public ICommand CommandAtras
        {
            get
            {
                return new Command(() =>
                {
                    // Moves back only from page 2 or later: on page 1, 1 - 1 = 0 fails the check.
                    // Taps are ignored while a load is running.
                    if (!this.Cargando && this.PaginaActual - 1 > 0)
                    {
                        this.PaginaActual = this.PaginaActual - 1;
                        Listar();
                    }
                });
            }
        }
        public ICommand CommandSiguiente
        {
            get
            {
                return new Command(() =>
                {
                    // On page 3 of 3, 3 + 1 = 4 exceeds PaginaUltima, so nothing happens.
                    if (!this.Cargando && this.PaginaActual + 1 <= this.PaginaUltima)
                    {
                        this.PaginaActual = this.PaginaActual + 1;
                        Listar();
                    }
                });
            }
        }
        /// <summary>
        /// Display row for one chip. It holds only the fields the list needs, copied from the
        /// SQLite model in Listar.
        /// </summary>
        public class ItemChip
        {
            public long Id { get; set; }
            /// <summary>
            /// Computed from Tipo on every read and never announced through change notification, so
            /// it reflects Tipo as it was when the row was bound.
            /// </summary>
            public string Imagen
            {
                get
                {
                    return ElegirImagen();
                }
            }
            public string SerieSIM { get; set; } = string.Empty;
            public string Tipo { get; set; } = string.Empty;

            private string ElegirImagen()
            {
                string PathImagen = string.Empty;
                // Matching is exact and case-sensitive against three uppercase type codes. Any
                // other Tipo, including a different casing, yields an empty path.
                switch (this.Tipo)
                {
                    case "ATT": PathImagen = "brinebex_att_logo.png"; break;
                    case "MOVISTAR": PathImagen = "brinebex_movistar_logo.png"; break;
                    case "BAIT": PathImagen = "brinebex_bait_logo.png"; break;
                }
                return PathImagen;
            }
        }
    }
}
