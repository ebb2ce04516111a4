/*
 * Popup whose constructor loads its XAML, then binds it to a view model built from the navigation,
 * this popup and the type string.
 */
using App_Movil.ViewModel.Popup;
using CommunityToolkit.Maui.Views;

namespace App_Movil.Popup;

public partial class ChipsPopup : global::CommunityToolkit.Maui.Views.Popup
{
    public ChipsPopup(Microsoft.Maui.Controls.INavigation Nav, string Tipo)
    {
        InitializeComponent();
        BindingContext = new ChipsPopupVM(Nav, this, Tipo);
    }
}
