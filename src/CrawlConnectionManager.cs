using System;
using System.Net.Http;
using System.Threading;

namespace content_counter
{
    public static class CrawlConnectionManager
    {
        public static DateTime LastConnectionTimeForCrawl;

        /// <summary>
        /// Sleeps at least 200 ms even when no delay is set, then stamps the current time so the
        /// next caller waits a full RequestDelayCount seconds from here.
        /// </summary>
        public static bool CanWeSentRequestYet()
        {
             do
            {
                // With a delay of 2 seconds, a caller keeps polling every 200 ms until 2 seconds
                // have passed since the last stamp.
                Thread.Sleep(200);
            }
            while (LastConnectionTimeForCrawl.AddSeconds(Properties.Settings.Default.RequestDelayCount) > DateTime.UtcNow);

            LastConnectionTimeForCrawl = DateTime.UtcNow;
            return true;
         }
    }
}
