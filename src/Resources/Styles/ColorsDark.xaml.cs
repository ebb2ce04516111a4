/*
 * Resource dictionary whose constructor fills it with the entries declared in its paired XAML
 * file.
 */
namespace App_Movil.Resources.Styles;

public partial class ColorsDark : ResourceDictionary
{
    public ColorsDark()
    {
        InitializeComponent();
    }
}
