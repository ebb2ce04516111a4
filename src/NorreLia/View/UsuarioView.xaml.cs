/*
 * Loads the page's XAML layout, then binds it to a UsuarioVM that receives this page's Navigation.
 */
using NorreLia.ViewModel;

namespace NorreLia.View;

public partial class UsuarioView : ContentPage
{
	public UsuarioView()
	{
		InitializeComponent();
        BindingContext = new UsuarioVM(Navigation);
	}
}
