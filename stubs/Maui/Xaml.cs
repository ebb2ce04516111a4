// Stand-in for Microsoft.Maui.Controls.Xaml and Microsoft.Maui.Animations: the types the app's files import.
// The XAML itself is turned into code at build time by Xaml.targets beside this file.
namespace Microsoft.Maui.Controls.Xaml
{
    [Flags]
    public enum XamlCompilationOptions
    {
        Skip = 1,
        Compile = 2
    }
}

namespace Microsoft.Maui.Animations
{
    /// <summary>
    /// No members here, unlike MAUI's.
    /// </summary>
    public interface IAnimationManager
    {
    }
}
