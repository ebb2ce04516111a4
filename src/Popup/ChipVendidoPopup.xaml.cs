/*
 * Shows a Community Toolkit popup whose XAML bindings read from a view model built around the XML
 * document passed in.
 */
using App_Movil.ViewModel.Popup;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using System.Xml.Linq;

namespace App_Movil.Popup;

public partial class ChipVendidoPopup : CommunityToolkit.Maui.Views.Popup
{
    public ChipVendidoPopup(XDocument Document)
    {
        InitializeComponent();

        // Each popup gets its own view model, bound only to the document given here.
        BindingContext = new ChipVendidoPopupVM(Document);
    }
}
