using System;
using System.Collections.Concurrent;
using System.Windows;


namespace content_counter
{

    /// <summary>
    /// The main model for a log entry
    /// </summary>
    public class LoggerEntry
    {
        public string EventTime { get; set; }
        public string EventMessage { get; set; }
    }

    /// <summary>
	/// Allows us to capture events that writes an entry, so the end user can see the activity that
    /// is currently being executed
    /// </summary>
    public static class Logger
    {
        /// <summary>
		/// Used to store a list of activity log messages
		/// </summary>
        public static BlockingCollection<LoggerEntry> ActivityLogList = 
            new BlockingCollection<LoggerEntry>();

        /// <summary>
		/// Flag to toggle if we write to the log
		/// </summary>
        public static bool LoggerOn = true;

        /// <summary>
        /// Actually puts an entry into the log
        /// </summary>
        /// <param name="MessageToAddToLog"></param>
        public static void AddToActivityLog(string MessageToAddToLog)
        {
            // Once LoggerOn is false, the label is not updated and nothing is added to
            // ActivityLogList.
            if (!LoggerOn)
                return;

            // Blocks the calling worker until the UI thread has updated the label.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MainWindow _mainWindow = (MainWindow)Application.Current.MainWindow;
                // After a cancel, the label keeps its last text but the entry is still added to
                // the list below.
                if (_mainWindow.ct.IsCancellationRequested)
                    return;
                _mainWindow.CurrentActionLabel.Content = "Current activity: " + MessageToAddToLog;
            }));
            
            // ActivityLogList is never drained here, so it grows for as long as the app runs.
            ActivityLogList.Add(new LoggerEntry
            {
                EventTime = DateTime.UtcNow.ToLongTimeString(),
                EventMessage = MessageToAddToLog
            });
        }
    }


}
