/*
 * With RequestDelayCount at 1, a second CanWeSentRequestYet call straight after a first must
 * return only after about one second.
 */
using System;
using System.Diagnostics;
using content_counter.Properties;
using Xunit;

namespace content_counter.Tests
{
    public class CrawlConnectionManagerTests
    {
        [Fact]
        public void SecondRequestWaitsForTheDelay()
        {
            Settings.Default.RequestDelayCount = 1;
            CrawlConnectionManager.CanWeSentRequestYet();
            Stopwatch timer = Stopwatch.StartNew();

            CrawlConnectionManager.CanWeSentRequestYet();

            Assert.True(timer.Elapsed >= TimeSpan.FromSeconds(0.99), timer.Elapsed.ToString());
        }
    }
}
