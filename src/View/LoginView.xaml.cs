/*
 * Loads the page's XAML, then binds it to a LoginVM given this page's Navigation.
 */
using App_Movil.ViewModel;

namespace App_Movil.View;

public partial class LoginView : ContentPage
{
	public LoginView()
	{
		InitializeComponent();
        BindingContext = new LoginVM(Navigation);
	}
}
