/*
 * Page whose view model is built from the page's navigation, a status and a seller id; a selection
 * event sets navigation, then relists.
 */
using App_Movil.ViewModel;
using CommunityToolkit.Maui.Behaviors;

namespace App_Movil.View;

public partial class ChipsVendedoresView : ContentPage
{
	public ChipsVendedoresView(string Estatus, int IdVendedor)
	{
		InitializeComponent();
		BindingContext = new ChipsVendedoresVM(Navigation, Estatus, IdVendedor);
	}

    private void SelectedItemVendedor(object Sender, EventArgs Event)
    {
		// Does nothing if the binding context is not a ChipsVendedoresVM.
		if (BindingContext is ChipsVendedoresVM VM)
		{
			VM.EstablecerNavegacion();
			VM.Listar(false);
        }
    }
}
