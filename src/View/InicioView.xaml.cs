/*
 * Page code-behind that loads its XAML layout and binds it to a view model.
 */
using App_Movil.ViewModel;

namespace App_Movil.View;

public partial class InicioView : ContentPage
{
	public InicioView()
	{
		InitializeComponent();

        // The view model receives this page's own navigation stack.
        BindingContext = new InicioVM(Navigation);
    }
}
