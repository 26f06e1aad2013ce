// Stand-in for MahApps.Metro, which the NuGet registry here does not serve: only the members that
// content_counter calls. MetroWindow is a plain Window and a message dialog is a MessageBox.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Markup;
using MahApps.Metro.Controls.Dialogs;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// The window that the program's windows derive from
    /// </summary>
    public class MetroWindow : Window
    {
        public MetroDialogSettings MetroDialogOptions { get; } = new MetroDialogSettings();
    }
}

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MetroDialogColorScheme
    {
        Accented
    }

    /// <summary>
    /// How the window's message dialogs look
    /// </summary>
    public class MetroDialogSettings
    {
        public MetroDialogColorScheme ColorScheme { get; set; }
    }

    public static class DialogManager
    {
        /// <summary>
        /// Shows the message with its title; no owner is given, as the window may be hidden.
        /// </summary>
        public static Task ShowMessageAsync(this MetroWindow window, string title, string message)
        {
            MessageBox.Show(message, title);
            return Task.CompletedTask;
        }
    }
}
