using MahApps.Metro.Controls;
using System.Collections.Generic;
using System.Windows;

namespace content_counter
{
    /// <summary>
    /// Interaction logic for ShowErrors.xaml
    /// </summary>
    public partial class ShowErrors : MetroWindow
    {
        /// <summary>
        /// Lists every error line; the constructor shows the window modally over its owner.
        /// </summary>
        public ShowErrors(Window owner, List<string> errors)
        {
            InitializeComponent();
            ErrorsList.ItemsSource = errors;
            this.Owner = Window.GetWindow(owner);
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowDialog();
        }

        /// <summary>
        /// Click the OK button
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
