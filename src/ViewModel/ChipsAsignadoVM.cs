/*
 * Drives the screen where chips are filtered by status, answered while pending, and handed on to a
 * seller once accepted. A status command restyles the filter buttons through CambiarFiltroEstatus,
 * EstablecerNavegacion asks the API for the page count, and Listar calls the API for the current
 * page and then reads that page back from SQLite into ListaChip. Checkbox changes go straight to
 * SQLite through UpdateCheck and UpdateAsignado. CommandRespuesta and CommandAsignacion later read
 * those stored flags back to build the server request. Every load depends on EstatusFilterChip and
 * PaginaActual, so set them before calling Listar.
 */
using App_Movil.View;
using App_Movil.Popup;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace App_Movil.ViewModel
{
    public class ChipsAsignadoVM : BaseVM
    {
        /// <summary>
        /// No data is loaded here, so the list stays empty until a command or Listar runs.
        /// </summary>
        public ChipsAsignadoVM(INavigation _Navigation)
        {
            Navigation = _Navigation;
        }

        #region ListasChips
        public string TipoChip
        {
            get { return TipoChip_; }
            set
            {
                if (value != TipoChip_)
                {
                    TipoChip_ = value;
                    OnPropertyChanged();
                }
            }
        }
        public string EstatusFilterChip
        {
            get { return EstatusFilterChip_; }
            set
            {
                if (value != EstatusFilterChip_)
                {
                    EstatusFilterChip_ = value;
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
        /// Empty by default, and passed as-is to the API and SQLite queries as the chip type
        /// filter.
        /// </summary>
        private string TipoChip_ = "";
        /// <summary>
        /// Starts empty, so until CambiarFiltroEstatus runs it matches none of the "Pendiente",
        /// "Aceptado" or "Rechazado" checks, and no send or assign controls show.
        /// </summary>
        private string EstatusFilterChip_ { get; set; } = string.Empty;
        private ObservableCollection<ItemChip> ListaChip_ { get; set; } = new ObservableCollection<ItemChip>();
        #endregion

        #region Visibilidad y Habilitar
        /// <summary>
        /// True only while the "Pendiente" filter is active.
        /// </summary>
        private bool IsVisibleEnviar_ { get; set; }
        public bool IsVisibleEnviar
        {
            get { return IsVisibleEnviar_; }
            set
            {
                if (value != IsVisibleEnviar_)
                {
                    IsVisibleEnviar_ = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// True only for the "Aceptado" filter when the stored IdRol property is "4".
        /// </summary>
        private bool IsVisibleAsignar_ { get; set; }
        public bool IsVisibleAsignar
        {
            get { return IsVisibleAsignar_; }
            set
            {
                if (value != IsVisibleAsignar_)
                {
                    IsVisibleAsignar_ = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Listar and the two send commands turn this off while work runs. They turn it back on
        /// when done, failed or cancelled.
        /// </summary>
        private bool HabilitarBoton_ { get; set; } = true;
        /// <summary>
        /// Starts true, so CommandAtras and CommandSiguiente ignore taps until the first Listar
        /// finishes.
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
        /// <summary>
        /// True only when the page count from EstablecerNavegacion is above 1.
        /// </summary>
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
        /// <summary>
        /// The page index starts at 1. EstablecerNavegacion resets it to 1, and the paging commands
        /// keep it within 1..PaginaUltima.
        /// </summary>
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
        /// <summary>
        /// Never set below 1, because a zero page count from the API is stored as 1.
        /// </summary>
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

        #region Fragmento Botones
        /// <summary>
        /// All six button colours stay Transparent until the first CambiarFiltroEstatus call.
        /// </summary>
        private Color BtnPenBkColor_ = Color.Parse("Transparent");
        public Color BtnPenBkColor
        {
            get { return BtnPenBkColor_; }
            set
            {
                if (value != BtnPenBkColor_)
                {
                    BtnPenBkColor_ = value;
                    OnPropertyChanged();
                }
            }
        }
        private Color BtnPenTxColor_ = Color.Parse("Transparent");
        public Color BtnPenTxColor
        {
            get { return BtnPenTxColor_; }
            set
            {
                if (value != BtnPenTxColor_)
                {
                    BtnPenTxColor_ = value;
                    OnPropertyChanged();
                }
            }
        }
        private Color BtnCanBkColor_ = Color.Parse("Transparent");
        public Color BtnCanBkColor
        {
            get { return BtnCanBkColor_; }
            set
            {
                if (value != BtnCanBkColor_)
                {
                    BtnCanBkColor_ = value;
                    OnPropertyChanged();
                }
            }
        }
        private Color BtnCanTxColor_ = Color.Parse("Transparent");
        public Color BtnCanTxColor
        {
            get { return BtnCanTxColor_; }
            set
            {
                if (value != BtnCanTxColor_)
                {
                    BtnCanTxColor_ = value;
                    OnPropertyChanged();
                }
            }
        }
        private Color BtnAcpBkColor_ = Color.Parse("Transparent");
        public Color BtnAcpBkColor
        {
            get { return BtnAcpBkColor_; }
            set
            {
                if (value != BtnAcpBkColor_)
                {
                    BtnAcpBkColor_ = value;
                    OnPropertyChanged();
                }
            }
        }
        private Color BtnAcpTxColor_ = Color.Parse("Transparent");
        public Color BtnAcpTxColor
        {
            get { return BtnAcpTxColor_; }
            set
            {
                if (value != BtnAcpTxColor_)
                {
                    BtnAcpTxColor_ = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Sets the filter and restyles the three filter buttons: the selected one gets a filled
        /// background with white text, and the others get a white background with text in their own
        /// colour. For example, "Aceptado" gives ForestGreen with white text on the accepted
        /// button, White/Gray on pending and White/Red on rejected. It hides the send button and
        /// shows assign only when IdRol is "4". Any other string leaves all three unselected.
        /// </summary>
        public void CambiarFiltroEstatus(string Estatus)
        {
            EstatusFilterChip = Estatus;
            BtnPenBkColor = (Estatus == "Pendiente" ? Color.Parse("Gray") : Color.Parse("White"));
            BtnPenTxColor = (Estatus == "Pendiente" ? Color.Parse("White") : Color.Parse("Gray"));
            IsVisibleEnviar = (Estatus == "Pendiente");
            BtnAcpBkColor = (Estatus == "Aceptado" ? Color.Parse("ForestGreen") : Color.Parse("White"));
            BtnAcpTxColor = (Estatus == "Aceptado" ? Color.Parse("White") : Color.Parse("ForestGreen"));
            IsVisibleAsignar = (Estatus == "Aceptado" && ApiFuncion.FuncionesSQLite.GetPropiedad("IdRol") == "4");
            BtnCanBkColor = (Estatus == "Rechazado" ? Color.Parse("Red") : Color.Parse("White"));
            BtnCanTxColor = (Estatus == "Rechazado" ? Color.Parse("White") : Color.Parse("Red"));
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Resets to page 1 and asks the API for the page count, with 1 as the third argument. The
        /// reply is used only when it is an int; any other result leaves PaginaUltima and
        /// IsVisibleNav unchanged. Example: 3 gives PaginaUltima 3 and shows the pager, while 0
        /// becomes 1 and hides it. The reset happens before the first await, so a Listar call made
        /// right after already loads page 1.
        /// </summary>
        public async void EstablecerNavegacion()
        {
            PaginaActual = 1;
            var ReqChip = await ApiFuncion.Chips(false, 1, 1, TipoChip, EstatusFilterChip);
            if (ReqChip is int TotalPaginas)
            {
                if (TotalPaginas == 0) TotalPaginas = 1;
                PaginaUltima = TotalPaginas;
                IsVisibleNav = TotalPaginas > 1;
            }
        }
        /// <summary>
        /// Clears the list and switches on the loading state, then waits one second. Next it calls
        /// the API for the current page, passing FirstLoad through. Finally it reads the page from
        /// SQLite for the same type, page and status, and maps each row to an ItemChip.
        /// </summary>
        public async void Listar(bool FirstLoad = false)
        {
            ListaChip = new ObservableCollection<ItemChip>();
            MostrarLista = false;
            HabilitarBoton = false;
            Cargando = true;
            await Task.Delay(1000); //Simular carga
            await ApiFuncion.Chips(FirstLoad, PaginaActual, 0, TipoChip, EstatusFilterChip);
            var List = await ApiFuncion.FuncionesSQLite.GetChip(TipoChip, PaginaActual, EstatusFilterChip);
            foreach (var Item in List)
            {
                // A null Respuesta means unanswered; 1 marks the row accepted and any other value
                // rejected. The checkbox shows only for rows with no Aceptado value under
                // "Pendiente". The assign box shows only for answered rows under "Aceptado" when
                // IdRol is "4", and the answer label shows for any row with an Aceptado value.
                ListaChip.Add(new ItemChip()
                {
                    Id = Item.Id,
                    SerieSIM = Item.SerieSIM,
                    Tipo = Item.Tipo,
                    Aceptado = Item.Aceptado,
                    IsAceptado = (Item.Respuesta == 1 && Item.Respuesta != null),
                    IsRechazado = (Item.Respuesta != 1 && Item.Respuesta != null),
                    IsAsignado = (Item.MarcarAsignar),
                    IsVisibleCheck = (Item.Aceptado == null && EstatusFilterChip == "Pendiente"),
                    IsVisibleAsignar = (Item.Aceptado != null && EstatusFilterChip == "Aceptado" && ApiFuncion.FuncionesSQLite.GetPropiedad("IdRol") == "4"),
                    IsVisibleRes = (Item.Aceptado != null)
                });
            }
            // The flags return to their idle values only after the whole page has been added.
            Cargando = false;
            MostrarLista = true;
            HabilitarBoton = true;
        }
        /// <summary>
        /// Stores the checkbox state locally as Respuesta 1 or 0. Nothing is sent until
        /// CommandRespuesta reads these rows back.
        /// </summary>
        public void UpdateCheck(ItemChip Item)
        {
            if (Item.IsAceptado)
                ApiFuncion.FuncionesSQLite.UpdateRespuesta(Item.Id, 1);
            else
                ApiFuncion.FuncionesSQLite.UpdateRespuesta(Item.Id, 0);
        }
        /// <summary>
        /// Persists the assign flag, which Listar reads back as MarcarAsignar when the page is
        /// rebuilt and CommandAsignacion reads when sending.
        /// </summary>
        public void UpdateAsignado(ItemChip Item)
        {
            ApiFuncion.FuncionesSQLite.UpdateAsignacion(Item.Id, Item.IsAsignado);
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
        /// <summary>
        /// Replaces Vendedores, refreshes sellers through the API, then fills the list from SQLite.
        /// It adds through the backing field, which already holds the new collection, so bound
        /// views see each added item.
        /// </summary>
        public async void CargarVendedores()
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
        /// A new Command is built on every read. The three status commands run the same sequence:
        /// set the filter, start the page count request, and reload the list.
        /// </summary>
        public ICommand CommandPendiente
        {
            get
            {
                return new Command(() =>
                {
                    CambiarFiltroEstatus("Pendiente");
                    EstablecerNavegacion();
                    Listar();
                }, () => true);
            }
        }
        public ICommand CommandAceptado
        {
            get
            {
                return new Command(() =>
                {
                    CambiarFiltroEstatus("Aceptado");
                    EstablecerNavegacion();
                    Listar();
                }, () => true);
            }
        }
        public ICommand CommandCancelado
        {
            get
            {
                return new Command(() =>
                {
                    CambiarFiltroEstatus("Rechazado");
                    EstablecerNavegacion();
                    Listar();
                }, () => true);
            }
        }
        /// <summary>
        /// Ignored while loading or on page 1. Otherwise it steps back one page and reloads without
        /// changing PaginaUltima.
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
        /// Ignored while loading or when already on PaginaUltima; for example, on page 3 of 3
        /// nothing happens.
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
        /// <summary>
        /// Sends every locally stored answer, turning GetChipRespuesta rows into RequestRespuesta
        /// items with a null Respuesta sent as 0. With no rows it warns; otherwise it asks for
        /// confirmation and shows a loading popup. On success it reloads from page 1 with FirstLoad
        /// true, and Listar re-enables the buttons when it finishes. On failure or refusal it
        /// re-enables them here.
        /// </summary>
        public ICommand CommandRespuesta
        {
            get
            {
                return new Command(async () =>
                {
                    HabilitarBoton = false;
                    var List = ApiFuncion.FuncionesSQLite.GetChipRespuesta();
                    List<Setting.ApiModel.Request.RequestRespuesta> Request = new List<Setting.ApiModel.Request.RequestRespuesta>();
                    foreach (var Item in List)
                    {
                        Request.Add(new Setting.ApiModel.Request.RequestRespuesta()
                        {
                            Id = Item.Id,
                            Respuesta = Item.Respuesta.GetValueOrDefault()
                        });
                    }
                    if (Request.Count == 0)
                    {
                        await DisplayAlert("BRINEBEX", "Debes almenos aceptar / rechazar un chip", "Ok");
                        HabilitarBoton = true;
                    }
                    else
                    {
                        if (await DisplayAlert("BRINEBEX", "¿Esta seguro de mandar estas respuestas?", "Si", "No"))
                        {
                            // This local shadows the Cargando property within this block.
                            CargandoPopup Cargando = new CargandoPopup();
                            ShowPop(Cargando);
                            if (await ApiFuncion.ChipsRespuesta(Request))
                            {
                                await Task.Delay(1000);
                                ClosePop(Cargando);
                                EstablecerNavegacion();
                                Listar(true);
                            }
                            else
                            {
                                await Task.Delay(1000);
                                ClosePop(Cargando);
                                await DisplayAlert("BRINEBEX", "Parece que hubo un error en el envío, intente de nuevo más tarde.", "Ok");
                                HabilitarBoton = true;
                            }
                        }
                        else
                            HabilitarBoton = true;
                    }
                }, () => true);
            }
        }
        /// <summary>
        /// Checks the selected seller first, then the chips marked for assignment in SQLite,
        /// warning and re-enabling the buttons if either is missing. After confirmation it sends
        /// the seller's Id with the SerieSIM of every marked chip. On success it clears the
        /// selection and reloads from page 1; on failure it shows an error.
        /// </summary>
        public ICommand CommandAsignacion
        {
            get
            {
                return new Command(async () =>
                {
                    HabilitarBoton = false;
                    var List = ApiFuncion.FuncionesSQLite.GetChipIsAsignado();
                    if (VendedorSeleccionado == null)
                    {
                        await DisplayAlert("BRINEBEX", "Debes elegir alguno de tus vendededores para asignar estos chips.", "Ok");
                        HabilitarBoton = true;
                    }
                    else if (List.Count == 0)
                    {
                        await DisplayAlert("BRINEBEX", "Debes seleccionar al menos un chip chips para asignar.", "Ok");
                        HabilitarBoton = true;
                    }
                    else
                    {
                        if (await DisplayAlert("BRINEBEX", "¿Esta seguro de mandar estas respuestas?", "Si", "No"))
                        {
                            Setting.ApiModel.Request.RequestAsignar Request = new Setting.ApiModel.Request.RequestAsignar();
                            Request.IdUsuario = VendedorSeleccionado.Id;
                            foreach (var Item in List)
                            {
                                Request.SerieSIM.Add(Item.SerieSIM);
                            }
                            CargandoPopup Cargando = new CargandoPopup();
                            ShowPop(Cargando);
                            if (await ApiFuncion.ChipAsignar(Request))
                            {
                                await Task.Delay(1000);
                                VendedorSeleccionado = null;
                                ClosePop(Cargando);
                                EstablecerNavegacion();
                                Listar(true);
                            }
                            else
                            {
                                await Task.Delay(1000);
                                ClosePop(Cargando);
                                await DisplayAlert("BRINEBEX", "Parece que hubo un error en la asignación, intente de nuevo más tarde.", "Ok");
                                HabilitarBoton = true;
                            }
                        }
                        else
                            HabilitarBoton = true;
                    }
                }, () => true);
            }
        }
        #endregion

        /// <summary>
        /// One row of the list. Imagen, TxtRespuesta and ClrRespuesta are recomputed on each read
        /// from Tipo and Aceptado.
        /// </summary>
        public class ItemChip
        {
            public string SerieSIM { get; set; } = string.Empty;
            public string Tipo { get; set; } = string.Empty;
            public long Id { get; set; }
            public int? Aceptado { get; set; }
            public bool IsAceptado { get; set; }
            public bool IsRechazado { get; set; }
            public bool IsAsignado { get; set; }
            public string Imagen { get { return ElegirImagen(); } }
            public bool IsVisibleCheck { get; set; }
            public bool IsVisibleRes { get; set; }
            public bool IsVisibleAsignar { get; set; }
            public string TxtRespuesta { get { return TextRespuesta(); } }
            public string ClrRespuesta { get { return ColorRespuesta(); } }
            /// <summary>
            /// Any Aceptado other than 1, including null, reads as "Rechazado". The label only
            /// shows when IsVisibleRes is true, which means Aceptado is not null.
            /// </summary>
            private string TextRespuesta()
            {
                if (Aceptado == 1)
                    return "Aceptado";
                else
                    return "Rechazado"; 
            }
            /// <summary>
            /// Uses the same rule as the text: green for 1, red for anything else.
            /// </summary>
            private string ColorRespuesta()
            {
                if (Aceptado == 1)
                    return "#26d607";
                else
                    return "#ff3408";
            }
            /// <summary>
            /// Maps three recognised Tipo values to logo file names. Any other value, including
            /// empty, gives an empty string.
            /// </summary>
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
        /// Seller entry for the picker; VendedorSeleccionado holds one of these.
        /// </summary>
        public class ItemVendedor
        {
            public int Id { get; set; }
            public string Nombre { get; set; } = string.Empty;
        }
    }
}
