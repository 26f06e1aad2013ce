/*
 * Shows the crawl settings as a modal dialog centred on the main window, filled with the saved
 * request delay and concurrent task count. The constructor blocks on ShowDialog until the window
 * closes. Save parses and stores each value in turn, and a parse failure shows an error and leaves
 * the window open.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace content_counter
{
    /// <summary>
    /// Interaction logic for CrawlSettings.xaml
    /// </summary>
    public partial class CrawlSettings : MetroWindow
    {
        public MainWindow _mainWindow;
        public CrawlSettings(MainWindow mainWindow)
        {
            InitializeComponent();
            _mainWindow = mainWindow;
            RequestDelayTextbox.Text = Properties.Settings.Default.RequestDelayCount.ToString();
            ConcurrentRequestTasksTextbox.Text = Properties.Settings.Default.ConcurrentRequestTaskCount.ToString();
            this.Owner = Window.GetWindow(mainWindow);
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Because ShowDialog runs inside the constructor, a caller's `new CrawlSettings(...)`
            // returns only after this window has closed.
            ShowDialog();
        }

        /// <summary>
        /// Click the save button
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            List<string> errorsToDisplay = new List<string>();
            try 
            {
                // int.Parse throws on empty, non-numeric or out-of-range text, and any exception
                // goes to the error path below.
                int RequestDelayCount = int.Parse(RequestDelayTextbox.Text);
                Properties.Settings.Default.RequestDelayCount = RequestDelayCount;
                Properties.Settings.Default.Save();
            }
            catch (Exception)
            {
                errorsToDisplay.Add("Please enter a valid number for the delay between requests");
                new ShowErrors(this, errorsToDisplay);
                return;
            }

            // The delay is already saved by this point, so a bad task count still keeps the new
            // delay.
            try 
            {
                int ConcurrentRequestTaskCount = int.Parse(ConcurrentRequestTasksTextbox.Text);
                Properties.Settings.Default.ConcurrentRequestTaskCount = ConcurrentRequestTaskCount;
                Properties.Settings.Default.Save();
            }
            catch (Exception)
            {
                errorsToDisplay.Add("Please enter a valid number for number of concurrent crawl tasks ro run");
                new ShowErrors(this, errorsToDisplay);
                return;
            }

            // Reached only when both values parsed and were saved.
            this.Close();
        }

        /// <summary>
        /// Click the cancel button
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }


    

    
}
