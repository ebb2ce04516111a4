/*
 * The constructor creates a ChipsVendidosVM from the page's Navigation and gives it the chip type.
 * Each Loaded event then has the view model set up its navigation and call Listar(true).
 */
using App_Movil.ViewModel;

namespace App_Movil.View;

public partial class ChipsVendidosView : ContentPage
{
    public ChipsVendidosView(string TipoChip)
    {
        InitializeComponent();
        BindingContext = new ChipsVendidosVM(Navigation);

        if (BindingContext is ChipsVendidosVM VM)
        {
            VM.TipoChip = TipoChip;
        }

        Loaded += OnPageAppearing;
    }

    void OnPageAppearing(object? Sender, EventArgs E)
    {
        if (BindingContext is ChipsVendidosVM VM)
        {
            VM.EstablecerNavegacion();
            VM.Listar(true);
        }
    }
}
