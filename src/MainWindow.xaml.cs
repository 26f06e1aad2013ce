using content_counter.Properties;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace content_counter
{
    /// <summary>
	/// The entry point for the software with the main logic, and interactions with the GUI
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Read by Logger to stop label updates after a cancel; set from tokenSource at each start.
        /// </summary>
        public CancellationToken ct;
        public CancellationTokenSource  tokenSource = new CancellationTokenSource();

        public bool EndOfCheck = false;
        public bool EndOfSecondaryCheck = false;
        public int PagesCrawledCounter;
        /// <summary>
        /// Set to true at construction, so the connection check only waits for its first one-second
        /// sleep.
        /// </summary>
        public bool LoadedMainWindow = true;

        /// <summary>
        /// The entry point
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            LoadRemembers();
            CheckForInternetConnection();
            // The main window is hidden until the intro window is closed.
            IntroWindow Promotion = new IntroWindow();
            Promotion.IntroBrowser.Navigate("https://freesoftware.example/free-software/intro-page?software=content-counter");
            Promotion.Show();
            (Application.Current.MainWindow).Hide();
        }

        /// <summary>
        /// On opening the window will insert what we remember for the user
        /// </summary>
        private void LoadRemembers()
        {
            WebsiteURLTextBox.Text = Properties.Settings.Default.LastWebsiteEntered;
        }

        /// <summary>
        /// Checks for the internet connection in the background
        /// </summary>
        public void CheckForInternetConnection()
        {


            // Runs on a background thread so that a slow request does not hold up window startup.
            Task.Run(new Action(() =>
            {
                do
                {
                    Thread.Sleep(1000);
                }
                while (LoadedMainWindow == false);

                try
                {
                    using (WebClient webClient = new WebClient())
                    {
                        // Any non-empty response counts as online; a failure falls into the
                        // catches below, which show the same dialog.
                        if (webClient.DownloadString("http://www.bing.com").Length > 0)
                            return;
                    }
                }
                catch(System.Net.WebException)
                {


                    // The dialog has to be shown from the UI thread because the catch runs on a
                    // pool thread.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {

                        MetroWindow ctx = (Application.Current.MainWindow as MetroWindow);
                        ctx.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
                        DialogManager.ShowMessageAsync(ctx, "error",
                            "Internet connection must be present");

                    }));

                }
                catch (Exception)
                {

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {

                        MetroWindow ctx = (Application.Current.MainWindow as MetroWindow);
                        ctx.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
                        DialogManager.ShowMessageAsync(ctx, "error",
                            "Internet connection must be present");

                    }));
                }

            }));
        }

        /// <summary>
		/// Sets GUI elements back to the default
		/// </summary>
        private void StopCheck(object sender, RoutedEventArgs e)
        {
            Logger.AddToActivityLog("Tasks stopped by user");
            // Turned off after the stop message so that later messages from the workers are
            // dropped.
            Logger.LoggerOn = false;
            this.tokenSource.Cancel();
            GUIManager.EnableGUIForRun();
        }
 
        /// <summary>
        /// Triggered when the user clicks on the exit menu option
        /// </summary>
        private void exitThis(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
		/// Should the crawl URL checker change, remember as
		/// this is quite a likely value to see
		/// </summary>
        private void WebsiteURLTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Saves on every key release, so the last text typed is kept even when no crawl is
            // started.
            Properties.Settings.Default.LastWebsiteEntered = WebsiteURLTextBox.Text;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The main software logic - run on start
        /// </summary>
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            // urls we know about
            ConcurrentBag<string> URlsWeKnownAbout = new ConcurrentBag<string>();

            // flag to signal a finish
            EndOfCheck = false;

            // clear previous results
            ResultsGrid.Items.Clear();

            // reset the counter
            PagesCrawledCounter = 0;
            DataHolder.PagesCrawledOk = 0;
            DataHolder.TotalWordsFound = 0;
            DataHolder.TotalParagraphsFound = 0;
            DataHolder.AvergeWordsPerPage = 0;

            // new cancellation source for this run
            tokenSource = new CancellationTokenSource();
            ct = tokenSource.Token;
            // The run's tasks read this token, not the field that the next start replaces, so a
            // stopped run's workers stop even when a new run has started.
            CancellationToken runToken = ct;
            // Filled in by the Uri parse below; every queued URL carries this host.
            string host = "";

            if (!WebsiteURLTextBox.Text.ToLower().StartsWith("http"))
                WebsiteURLTextBox.Text = "http://" + WebsiteURLTextBox.Text;

            // does it parse
            try
            {
                var uri = new Uri(WebsiteURLTextBox.Text);
                host = uri.Host;
            }
            catch
            {
                List<string> errors = new List<string>();
                errors.Add("This does not look like a full valid URL");
                errors.Add("For example http://www.test.com");
                new ShowErrors(this, errors);
                return;
            }

            // can the DNS be resolved
            try
            {
                // Blocks the UI thread until the lookup finishes or fails; any failure stops the
                // start.
                Dns.GetHostEntry(host);
            }
            catch (Exception)
            {
                List<string> errors = new List<string>();
                errors.Add("DNS error - this does not appear to be a valid domain name");
                errors.Add("For example http://www.test.com");
                new ShowErrors(this, errors);
                return;
            }

            // The address is stored only after it has parsed and resolved.
            Properties.Settings.Default.LastWebsiteEntered = WebsiteURLTextBox.Text;
            Properties.Settings.Default.Save();

            // disable unused GUI
            GUIManager.DisableUnusedGUIForRun();

            // add the url typed in
            if (WebsiteURLTextBox.Text.EndsWith("/"))
                WebsiteURLTextBox.Text = WebsiteURLTextBox.Text.Substring(0, 
                    WebsiteURLTextBox.Text.Length - 1);
            string websiteAddress = WebsiteURLTextBox.Text;
            // Both the plain and trailing-slash forms are recorded as known, so links back to the
            // root are not queued again.
            URlsWeKnownAbout.Add(WebsiteURLTextBox.Text);
            URlsWeKnownAbout.Add(WebsiteURLTextBox.Text + "/");


            // we now need to kick off tasks
            Task.Run(new Action(() =>
            {

                // the URLs to crawl, seeded with the website address
                List<URLsToCheckObject> UrlsToCrawl = new List<URLsToCheckObject>();
                UrlsToCrawl.Add(new URLsToCheckObject
                {
                    URLAddress = websiteAddress,
                    Host = host
                });

                // tasks
                List<Task> AllTasks = new List<Task>();

                // create n number of tasks
                for (int i = 0; i < Settings.Default.ConcurrentRequestTaskCount; i++)
                {

                    // start the task up
                    Task T = Task.Factory.StartNew(() =>
                    {
                        // Retries count this worker's empty reads in a row; taking a URL resets them.
                        int retries = 0;

                        // crawl unless told otherwise
                        while (true)
                        {
                            // After an empty read the worker waits here, outside the queue lock,
                            // so busy workers can still queue the links they find.
                            if (retries > 0)
                                Thread.Sleep(500);

                            // if user wants to stop then stop
                            if (runToken.IsCancellationRequested)
                            {
                                Logger.AddToActivityLog("Tasks stopped by user.");
                                GUIManager.EnableGUIForRun();
                                Logger.LoggerOn = false;
                                return;
                            }

                            // set this to default
                            URLCheckResultObject URlCheckResult;

                            // create a checker
                            Checker Checker = new Checker();
                            URLsToCheckObject URLObject = null;

                            // lock this bit
                            lock (UrlsToCrawl)
                            {
                                // get the URL
                                try
                                {
                                    // First throws on an empty list; that exception is how an
                                    // empty queue is detected, with 6 retries of 500 ms, about 3
                                    // seconds, before the worker exits.
                                    URLObject = UrlsToCrawl.First();
                                    UrlsToCrawl.RemoveAt(0);
                                    retries = 0;
                                }
                                catch (Exception)
                                {
                                    if (retries < 6)
                                    {
                                        retries++;
                                        continue;
                                    }
                                    // no items left
                                    break;
                                }
                            }

                            // work out the counts
                            Logger.AddToActivityLog("Checking " + URLObject.URLAddress + "....");

                            // visit this page
                            URlCheckResult = Checker.PerformCheckOnURL(URLObject, this);

                            // The id is taken once, atomically, for the result and its grid row.
                            int URLID = Interlocked.Increment(ref PagesCrawledCounter);
                            URlCheckResult.URLID = URLID;

                            // if there are new URLS itereate them and add as needed
                            if (URlCheckResult.NewListOFURLSToCheck != null)
                            {
                                foreach (LinkObject item in URlCheckResult.NewListOFURLSToCheck)
                                {
                                    // The trailing slash is removed before the check, so "a/" and
                                    // "a" count as one URL.
                                    string URL = item.destinationURL;
                                    if (URL.EndsWith("/"))
                                        URL = URL.Substring(0, URL.Length - 1);
                                    // The test, the add and the queueing share one lock, so a URL is
                                    // queued once.
                                    lock (UrlsToCrawl)
                                    {
                                        if (!URlsWeKnownAbout.Contains(URL))
                                        {
                                            URlsWeKnownAbout.Add(URL);
                                            UrlsToCrawl.Add(new URLsToCheckObject
                                            {
                                                URLAddress = URL,
                                                Host = host
                                            });
                                        }
                                    }
                                }
                            }

                            // Only pages whose counts were worked out reach the grid, so the grid
                            // can hold fewer rows than pages crawled.
                            if (URlCheckResult.ContentCheckResults.WorkedOut)
                            {


                                // word count
                                DataGridPageResult DataGridPageResult = new DataGridPageResult()
                                {
                                    PageId = URLID,
                                    URLAddress = URLObject.URLAddress,
                                    WordsFound = URlCheckResult.ContentCheckResults.Words
                                };

                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {

                                    // Inserting at position 0 puts the newest result at the top.
                                    ResultsGrid.Items.Insert(0, DataGridPageResult);
                                    ResultsGrid.Items.Refresh();
                                }));
                            }

                            // prevent memory leak
                            URlCheckResult.NewListOFURLSToCheck = null;
                        }
                    }, TaskCreationOptions.LongRunning);

                    // The 100 ms stagger lets the first worker take the seed URL and queue links
                    // before the next one starts.
                    AllTasks.Add(T);

                    // prevent a repetition of URLS
                    Thread.Sleep(100);
                }

                // look for the end of the crawl
                while (EndOfCheck == false)
                {
                    // The run ends when every worker has returned, or as soon as a cancel is
                    // requested without waiting for workers.
                    Thread.Sleep(100);
                    bool IsEnd = true;
                    foreach (Task T in AllTasks)
                    {
                        // the method will kill off the tasks at the 
                        // point it knows its recursion is complete,
                        // so we shoud be able to use IsCompleted
                        if (T.IsCompleted == false)
                        {
                            IsEnd = false;
                            break;
                        }
                    }

                    // user has requested a stop so end the tasks
                    if (runToken.IsCancellationRequested)
                        IsEnd = true;

                    // EndOfCheck = true will kill the loop
                    EndOfCheck = IsEnd;
                }

                // notify of a halt
                if (runToken.IsCancellationRequested == true)
                    Logger.AddToActivityLog("Task stopped by user.");
                else
                    Logger.AddToActivityLog("Search complete.");

                // reset GUI
                GUIManager.EnableGUIForRun();

            }), tokenSource.Token);

            // used to manage the GUI element of counter duration
            Task.Run(new Action(() =>
            {
                // UTC is used so that clock changes during the run do not bend the duration.
                DateTime WhenStarted = DateTime.UtcNow;

                // update GUI with current information
                while (true)
                {
                    // wait before checking
                    Thread.Sleep(500);

                    // stop on request
                    if (runToken.IsCancellationRequested == true)
                    {
                        Logger.AddToActivityLog("Tasks stopped by user.");
                        return;
                    }

                    // stop on completion
                    if (EndOfCheck == true)
                    {
                        Logger.AddToActivityLog("Crawl complete.");
                        return;
                    }

                    // update the GUI
                    System.Windows.Application.Current.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        // generate a time
                        TimeSpan WorkingTime = DateTime.UtcNow - WhenStarted;
                        string Hours = ((int)WorkingTime.TotalHours).ToString();
                        string Mins = WorkingTime.Minutes.ToString();
                        string Seconds = WorkingTime.Seconds.ToString();

                        // add padding
                        if (Hours.Length == 1)
                            Hours = "0" + Hours;
                        if (Mins.Length == 1)
                            Mins = "0" + Mins;
                        if (Seconds.Length == 1)
                            Seconds = "0" + Seconds;

                        // set GUI items
                        this.PagesCrawled.Content = "Pages crawled: " + DataHolder.PagesCrawledOk.ToString();
                        this.WordsFound.Content = "Total words found: " + DataHolder.TotalWordsFound.ToString();
                        this.ParagraphsFound.Content = "Paragraphs found: " + DataHolder.TotalParagraphsFound.ToString();
                        this.AveragePageWordLength.Content = "Average words per page: " + DataHolder.AvergeWordsPerPage.ToString();
                        // For example, 1 hour, 5 minutes and 9 seconds shows as 01:05:09.
                        this.RunDuration.Content = string.Format("Run duration: {0}:{1}:{2}",
                            Hours, Mins, Seconds);
                    }));
                }

            }), tokenSource.Token);
        }

        /// <summary>
		/// Triggered if the user wants to stop before the program has finished
		/// </summary>
        private void StopCheckButton_Click(object sender, RoutedEventArgs e)
        {
            Logger.AddToActivityLog("Tasks stopped by user");
            Logger.LoggerOn = false;
            // Cancelling only sets a flag; workers stop at their next loop check, so a page
            // already in progress still finishes.
            this.tokenSource.Cancel();
            GUIManager.EnableGUIForRun();
        }

        /// <summary>
		/// Show the settings for the crawler - mainly regarding threads and delays
		/// </summary>
        private void showCrawlSettings(object sender, RoutedEventArgs e)
        {
            // The constructor shows the dialog modally, so nothing else is needed here.
            new CrawlSettings(this);
        }

        /// <summary>
		/// Unselects a data row
		/// </summary>
        private void IdUnselect(object sender, RoutedEventArgs e)
        {
            ResultsGrid.UnselectAllCells();
            this.ResultsGrid.Items.Refresh();
        }

        /// <summary>
        /// Clicking on a URL in the grid will navigate to that page
        /// </summary>
        private void DG_Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // UseShellExecute is needed on .NET 5 to open a URL in the default browser; any
                // failure is swallowed.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(((Hyperlink)e.OriginalSource).NavigateUri.ToString())
                { UseShellExecute = true });
                ResultsGrid.UnselectAllCells();
                this.ResultsGrid.Items.Refresh();
            }
            catch
            {

            }
        }

        /// <summary>
		/// Menu handler for export
		/// </summary>
        private void export(object sender, RoutedEventArgs e)
        {
            if (this.ResultsGrid.Items.Count == 0)
            {
                List<string> errors = new List<string>();
                errors.Add("There are no results to export");
                new ShowErrors(this, errors);
                return;
            }

            // The URL is quoted as the header is, with a quote inside doubled.
            string csvItem = "\"ID\",\"Page URL\",\"Word Count\"\r\n";
            // Rows are written in grid order, newest first.
            foreach (DataGridPageResult item in ResultsGrid.Items)
            {
                csvItem += item.PageId.ToString() + "," +
                    "\"" + item.URLAddress.Replace("\"", "\"\"") + "\"," + item.WordsFound.ToString() + "\r\n";
            }

            Microsoft.Win32.SaveFileDialog dlg =
                new Microsoft.Win32.SaveFileDialog();
            dlg.FileName = "Results"; // Default file name
            dlg.DefaultExt = ".csv"; // Default file extension
            dlg.Filter = "Comma Separated Values (.csv)|*.csv"; // Filter files by extension

            if (dlg.ShowDialog() == true)
                System.IO.File.WriteAllText(dlg.FileName, csvItem);
        }        
    }
}
