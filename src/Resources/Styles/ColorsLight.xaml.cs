/*
 * Constructing this resource dictionary loads its entries from the companion XAML markup through
 * InitializeComponent.
 */
namespace App_Movil.Resources.Styles;

public partial class ColorsLight : ResourceDictionary
{
    public ColorsLight()
    {
        InitializeComponent();
    }
}
