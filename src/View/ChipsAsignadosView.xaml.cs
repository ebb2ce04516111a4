/*
 * Page bound to a ChipsAsignadoVM that gets the page's Navigation and the chip type. Once loaded,
 * it sets the filter to "Pendiente" and then lists chips and loads sellers. The radio button and
 * checkbox handlers pass the row's ItemChip to the view model.
 */
using CommunityToolkit.Maui.Core;
using App_Movil.ViewModel;

namespace App_Movil.View;

public partial class ChipsAsignadosView : ContentPage
{
    public ChipsAsignadosView(string TipoChip)
	{
		InitializeComponent();
        BindingContext = new ChipsAsignadoVM(Navigation);

        if (BindingContext is ChipsAsignadoVM VM)
        {
            VM.TipoChip = TipoChip;
        }

        // Setup waits for Loaded, and the handler calls OnAppearing itself.
        Loaded += OnPageAppearing;
    }

    void OnPageAppearing(object Sender, EventArgs E)
    {
        OnAppearing();

        if (BindingContext is ChipsAsignadoVM VM)
        {
            // The filter is set before Listar runs.
            VM.CambiarFiltroEstatus("Pendiente");
            VM.EstablecerNavegacion();
			VM.Listar(true);
			VM.CargarVendedores();
		}
    }

	void CheckedAceptado(object Obj, CheckedChangedEventArgs Event)
	{
		if (BindingContext is ChipsAsignadoVM VM)
		{
			if (Obj is RadioButton Boton)
			{
				// A row's BindingContext must be an ItemChip, and other contexts are ignored.
				if (Boton.BindingContext is ChipsAsignadoVM.ItemChip Item)
				{
					VM.UpdateCheck(Item);
				}
			}
		}
	}

	void CheckedAsignar(object Obj, CheckedChangedEventArgs Event)
	{
		if (BindingContext is ChipsAsignadoVM VM)
		{
			if (Obj is CheckBox Check)
			{
				if (Check.BindingContext is ChipsAsignadoVM.ItemChip Item)
				{
					VM.UpdateAsignado(Item);
				}
			}
		}
	}
}
