using System;
using System.Windows;

namespace content_counter
{
    /// <summary>
    /// Allows us to lock the GUI for when a crawl is running
    /// </summary>
    public static class GUIManager
    {
        /// <summary>
        /// A shared lock object that callers can use to serialise GUI changes; these methods run on
        /// the dispatcher instead of taking it.
        /// </summary>
        public static object LockGUI = new object();

        /// <summary>
        /// Disables unused GUI elements before a run
        /// </summary>
        public static void DisableUnusedGUIForRun()
        {

            // Runs synchronously on the UI thread so that worker tasks can call it, and the
            // controls are already locked before the caller goes on.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MainWindow _mainWindow = (MainWindow)Application.Current.MainWindow;
                _mainWindow.MainMenu.IsEnabled = false;
                _mainWindow.StartButton.IsEnabled = false;
                _mainWindow.StopCheckButton.IsEnabled = true;
                _mainWindow.WebsiteURLTextBox.IsEnabled = false;
                // Labels are reset here because the timer task only refreshes them while a run is
                // active.
                _mainWindow.PagesCrawled.Content = "Pages crawled: 0";
                _mainWindow.RunDuration.Content = "Run Duration: 0";
                
                // The logger is turned back on because a stop turns it off, and without this the
                // next run would log nothing.
                Logger.LoggerOn = true;
                Logger.AddToActivityLog("Starting checks...");

            }));
        }

        /// <summary>
        /// Enables GUI elements after a run
        /// </summary>
        public static void EnableGUIForRun()
        {

            // Called both by the worker that sees a cancel and by the monitor task, so it has to
            // be safe to run more than once.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MainWindow _mainWindow = (MainWindow)Application.Current.MainWindow;
                _mainWindow.MainMenu.IsEnabled = true;
                _mainWindow.StartButton.IsEnabled = true;
                _mainWindow.StopCheckButton.IsEnabled = false;
                _mainWindow.WebsiteURLTextBox.IsEnabled = true;
         
            }));
        }
    }
}
