using System.Windows;
using System.Windows.Controls;


namespace content_counter
{
    /// <summary>
    /// Interaction logic for IntroWindow.xaml
    /// </summary>
    public partial class IntroWindow : Window
    {
        /// <summary>
        /// Constructing this window does not show it; the caller calls Show once it has set the
        /// browser page.
        /// </summary>
        public IntroWindow()
        {
            InitializeComponent();
       }

        // on closing the window show the main window
        private void Window_Closed(object sender, System.EventArgs e)
        {
            (Application.Current.MainWindow).Show();
        }

        /// <summary>
        /// Closing raises Window_Closed, which shows the main window that was hidden at startup.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
           this.Close();
        }
        
    }

    
}
