/*
 * Code-behind for a page that binds to a VendedoresVM built from the page's Navigation, and hands
 * page-load and item-selection events to that view model's Datos and DatosVendedor methods.
 */
namespace App_Movil.View;

using App_Movil.ViewModel;

public partial class VendedoresView : ContentPage
{
	public VendedoresView()
	{
		InitializeComponent();

		BindingContext = new VendedoresVM(Navigation);
        // Loaded fires after the BindingContext is set, so the handler's cast finds the view
        // model.
        this.Loaded += OnPageAppearing;
    }

    private void OnPageAppearing(object Sender, EventArgs E)
    {
        base.OnAppearing();

        var viewModel = BindingContext as VendedoresVM;
        viewModel?.Datos();

    }

    private void SelectedItemVendedor(object Sender, EventArgs Event)
    {
        var viewModel = BindingContext as VendedoresVM;
        viewModel?.DatosVendedor(); 
    }
}
