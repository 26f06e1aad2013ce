using System;
using System.Net.Http;
using System.Threading;

namespace content_counter
{
    public static class CrawlConnectionManager
    {
        public static DateTime LastConnectionTimeForCrawl;

        /// <summary>
        /// Taken while a caller checks and stamps the time, so one stamp lets only one caller pass
        /// </summary>
        private static readonly object StampLock = new object();

        /// <summary>
        /// Sleeps at least 200 ms even when no delay is set, then stamps the current time so the
        /// next caller waits a full RequestDelayCount seconds from here.
        /// </summary>
        public static bool CanWeSentRequestYet()
        {
            bool wait;
             do
            {
                // With a delay of 2 seconds, a caller keeps polling every 200 ms until 2 seconds
                // have passed since the last stamp.
                Thread.Sleep(200);
                lock (StampLock)
                {
                    wait = LastConnectionTimeForCrawl.AddSeconds(Properties.Settings.Default.RequestDelayCount) > DateTime.UtcNow;
                    if (!wait)
                        LastConnectionTimeForCrawl = DateTime.UtcNow;
                }
            }
            while (wait);

            return true;
         }
    }
}
