/*
 * Each of the three commands passes a fixed chip type string to IrChips. IrChips closes the popup
 * and opens either the assigned or the sold chips view for that type, depending on the window type
 * given to the constructor.
 */
using App_Movil.Popup;
using App_Movil.View;
using Microsoft.Maui.Controls;
using System;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;

namespace App_Movil.ViewModel.Popup
{
    public class ChipsPopupVM : BaseVM
    {
        private ChipsPopup Ventana;
        private string TipoVentana;

        public ChipsPopupVM(INavigation Nav, ChipsPopup Ven, string Tipo_)
        {
            this.Ventana = Ven;
            this.Navigation = Nav;
            this.TipoVentana = Tipo_;

        }
        private async void IrChips(string Chips)
        {
            // Does nothing unless both the navigation and the popup were supplied, and the popup
            // is closed before the new page is pushed. Only the exact value Asignados opens the
            // assigned view; any other window type opens the sold view.
            if(Navigation != null && Ventana != null)
            {
                BaseVM.ClosePop(Ventana);
                if(this.TipoVentana == "Asignados")
                {
                    await Navigation.PushAsync(new ChipsAsignadosView(Chips));
                } else
                {
                    await Navigation.PushAsync(new ChipsVendidosView(Chips));
                }
            }
        }
        public ICommand CommandATT
        {
            get
            {
                return new Command(() =>
                {
                    this.IrChips("ATT");
                });
            }
        }
        public ICommand CommandMovistar
        {
            get
            {
                return new Command(() =>
                {
                    this.IrChips("Movistar");
                });
            }
        }
        public ICommand CommandBait
        {
            get
            {
                return new Command(() =>
                {
                    this.IrChips("Bait");
                });
            }
        }
    }
}
