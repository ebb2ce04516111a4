/*
 * Popup whose constructor only loads its XAML-defined content through InitializeComponent.
 */
using CommunityToolkit.Maui.Views;

namespace App_Movil.Popup;

public partial class CargandoPopup : CommunityToolkit.Maui.Views.Popup
{
    public CargandoPopup()
    {
        InitializeComponent();
    }
}
