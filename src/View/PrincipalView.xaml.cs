/*
 * Page that loads its XAML layout, then binds to a new PrincipalVM.
 */
using App_Movil.ViewModel;

namespace App_Movil.View;

public partial class PrincipalView : ContentPage
{
	public PrincipalView()
	{
		InitializeComponent();
        // Set after InitializeComponent, so XAML bindings resolve against this view model.
        this.BindingContext = new PrincipalVM(Navigation);
    }

    
}
