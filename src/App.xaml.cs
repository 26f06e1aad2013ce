using System.Windows;

namespace content_counter
{
    /// <summary>
    /// Interaction logic for App.xaml; StartupUri opens the main window, which shows the intro window
    /// </summary>
    public partial class App : Application
    {
    }
}
