/*
 * Looks up a scanned or typed SIM code and, if that chip may be sold, exposes a sell action.
 * SrcChip checks the code through the API, then reads the matching chip from the local SQLite
 * store and uses its sold and accepted flags to decide whether IsVisibleVender turns on.
 * CommandVender sends the sale and shows a result popup. IsCargando blocks overlapping searches
 * and Detectar stays off for the whole search. Changing CodigoSIM always hides the sell action, so
 * that action can only follow a successful lookup of the current code.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using App_Movil.ViewModel.Popup;
using App_Movil.Popup;
using Microsoft.Maui.Controls;

namespace App_Movil.ViewModel
{
    public class EscanearVM : BaseVM
    {
        private string CodigoSIM_ { get; set; } = string.Empty;
        private bool IsCargando_ { get; set; }
        private bool Detectar_ { get; set; } = true;
        private bool IsVisibleVender_ { get; set; }

        public string CodigoSIM
        {
            get { return CodigoSIM_; }
            set
            {
                if (value != this.CodigoSIM)
                {
                    this.IsVisibleVender = false;
                    CodigoSIM_ = value;
                    OnPropertyChanged(nameof(CodigoSIM));
                }
            }
        }
        public bool IsCargando
        {
            get { return IsCargando_; }
            set
            {
                if (value != IsCargando)
                {
                    IsCargando_ = value;
                    OnPropertyChanged(nameof(IsCargando));
                }
            }
        }
        public bool Detectar
        {
            get { return Detectar_; }
            set
            {
                if (value != Detectar)
                {
                    Detectar_ = value;
                    OnPropertyChanged(nameof(Detectar));
                }
            }
        }
        public bool IsVisibleVender
        {
            get { return IsVisibleVender_; }
            set
            {
                if (value != IsVisibleVender_)
                {
                    IsVisibleVender_ = value;
                    OnPropertyChanged(nameof(IsVisibleVender));
                }
            }
        }
        public EscanearVM( INavigation _Navigation)
        {
            this.Navigation = _Navigation;
        }
        public async Task SrcChip()
        {
            this.IsCargando = true;
            this.IsVisibleVender = false;
            this.Detectar = false;
            await Task.Delay(1000);
            // A bool result means the API answered: true means the code is assigned, and false
            // means it is not, which triggers the not-assigned alert. Any other result is treated
            // as a failed search.
            object ReqChip = await ApiFuncion.Chips(false, 1, 0, string.Empty, string.Empty, this.CodigoSIM, 0);
            if(ReqChip is bool AutorizarEscanear)
            {
                if(AutorizarEscanear)
                {
                    // Looks up the chip by code only, with empty type and status filters.
                    List<SQLite.Model.Chip> Chips = await ApiFuncion.FuncionesSQLite.GetChip(string.Empty, 1, string.Empty, this.CodigoSIM, 0);
                    // Every branch ends with break, so only the first matching row is ever
                    // examined.
                    foreach (SQLite.Model.Chip C in Chips)
                    {
                        // Replaces the input with the stored serial. This runs before the checks
                        // below, so the setter's hiding of the sell action cannot undo a later
                        // IsVisibleVender = true.
                        this.CodigoSIM = C.SerieSIM;
                        // A sold chip is rejected before acceptance is checked, so a chip that is
                        // accepted but already sold still cannot be sold again.
                        if (C.EstatusChip == 1)
                        {
                            await BaseVM.DisplayAlert("BRINEBEX", "Este chip \""+ this.CodigoSIM + "\" ya esta vendido.", "Ok");
                            this.IsVisibleVender = false;
                            this.IsCargando = false;
                            this.CodigoSIM = string.Empty;
                            break;
                        } else if(C.Aceptado == 1)
                        {
                            this.IsVisibleVender = true;
                            this.IsCargando = false;
                            break;
                        } else
                        {
                            await BaseVM.DisplayAlert("BRINEBEX", "Parece que este  chip \"" + this.CodigoSIM + "\" no los haz aceptado.", "Ok");
                            this.IsVisibleVender = false;
                            this.IsCargando = false;
                            this.CodigoSIM = string.Empty;
                            break;
                        }
                    }
                } else
                {
                    await BaseVM.DisplayAlert("BRINEBEX", "No existe algún chip o numero \""+this.CodigoSIM+"\" asignado para tí.", "Ok");
                    this.CodigoSIM = string.Empty;
                    this.IsVisibleVender = false;
                    this.IsCargando = false;
                }
            } else
            {
                this.CodigoSIM = string.Empty;
                this.IsVisibleVender = false;
                this.IsCargando = false;
                await BaseVM.DisplayAlert("BRINEBEX", "Parece que hubo un problema en la busqueda de este chip.\nIntente de nuevo más tarde.", "Ok");
            }
            // Reached by every branch, after any alert has been dismissed, so detection comes back
            // on whatever the outcome.
            this.Detectar = true;
        }
        public ICommand CommandSrch
        {
            get
            {
                return new Command(async () =>
                {
                    // Ignores taps while a search is running.
                    if (!this.IsCargando)
                    {
                        await SrcChip();
                    }
                });
            }
        }
        public ICommand CommandVender
        {
            get
            {
                return new Command(async () =>
                {
                    CargandoPopup PCargando = new CargandoPopup();
                    BaseVM.ShowPop(PCargando);
                    await Task.Delay(1000);
                    (Boolean AuthVender, System.Xml.Linq.XDocument XMLResponse) = await ApiFuncion.ChipVender(this.CodigoSIM);
                    // Cleared before the result is checked, so the code is gone whether or not the
                    // sale succeeded, and the setter also hides the sell action.
                    this.CodigoSIM = string.Empty;
                    BaseVM.ClosePop(PCargando);
                    // The success popup needs both the authorization flag and a response document,
                    // because the popup builds its details from that document.
                    if(AuthVender && XMLResponse != null)
                    {
                        ChipVendidoPopup PVendido = new ChipVendidoPopup(XMLResponse);
                        BaseVM.ShowPop(PVendido);
                    } else
                    {
                        await BaseVM.DisplayAlert("BRINEBEX", "Parece que hubo un problema al momento de vender el chip. Intente más tarde.", "Ok");
                    }

                });
            }
        }
    }
}
