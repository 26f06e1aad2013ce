/*
 * Runs Checker against a small site that an HttpListener serves on a free loopback port. The
 * constructor starts the listener and a background Serve loop, and Dispose closes it, which ends
 * the loop. Each test passes DownloadURL's result to CheckDownloadedPage. The root page mixes
 * entities, an empty paragraph and many kinds of link; data.txt is plain text and any other path
 * is a 404.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace content_counter.Tests
{
    /// <summary>
    /// Crawls a small site served by HttpListener on 127.0.0.1
    /// </summary>
    public class CheckerTests : IDisposable
    {
        private readonly HttpListener Listener = new HttpListener();
        private readonly string Root;

        public CheckerTests()
        {
            // The trailing slash lets HttpListener accept the prefix and lets relative links
            // resolve against Root.
            Root = "http://127.0.0.1:" + FreePort() + "/";
            Listener.Prefixes.Add(Root);
            Listener.Start();
            // Not awaited; it answers requests until Dispose closes the listener.
            Task.Run(Serve);
        }

        public void Dispose()
        {
            Listener.Close();
        }

        /// <summary>
        /// A port that nothing listens on once this returns
        /// </summary>
        private static int FreePort()
        {
            // Port 0 lets the system choose an unused port; stopping the probe frees it for the
            // listener, or leaves it unanswered in the null test case.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Serve()
        {
            while (Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Once the listener is closed this await throws, and the loop returns.
                    context = await Listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                string body = "";
                switch (context.Request.Url.AbsolutePath)
                {
                    case "/":
                        context.Response.ContentType = "text/html";
                        // Entities decode to "Fish&chips for two", which gives 3 words because the
                        // no-break space counts as white space. The blank paragraph gives 0 words
                        // and is skipped. "One bold word" gives 3 words across the b tag. The h1
                        // is not a p, so the page totals 6 words in 2 paragraphs.
                        body = "<html><body><h1>Not counted</h1>"
                            + "<p>Fish&amp;chips for&nbsp;two</p><p>   </p><p>One <b>bold</b> word</p>"
                            + "<a href=\"about\">a</a><a href=\"/news/today#top\">b</a>"
                            + "<a href=\"" + Root + "shop?x=1&amp;y=2\">c</a>"
                            + "<a href=\"http://other.example/\">d</a><a href=\"mailto:a@b.example\">e</a>"
                            + "<a href=\"#top\">f</a><a>g</a></body></html>";
                        break;
                    case "/data.txt":
                        context.Response.ContentType = "text/plain";
                        body = "<p>plain text</p>";
                        break;
                    default:
                        context.Response.StatusCode = 404;
                        context.Response.ContentType = "text/html";
                        body = "<p>not found</p>";
                        break;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        [Fact]
        public void CrawlsAPageIntoCountsLinksAndTotals()
        {
            Checker checker = new Checker();
            URLsToCheckObject page = new URLsToCheckObject { URLAddress = Root, Host = "127.0.0.1" };
            int pages = DataHolder.PagesCrawledOk;
            int words = DataHolder.TotalWordsFound;
            int paragraphs = DataHolder.TotalParagraphsFound;

            URLDownloadResult download = checker.DownloadURL(page.URLAddress);
            URLCheckResultObject result = checker.CheckDownloadedPage(page, download);

            Assert.False(download.error);
            Assert.Equal("200", download.httpCode);
            Assert.True(result.ContentCheckResults.WorkedOut);
            Assert.Equal(6, result.ContentCheckResults.Words);
            Assert.Equal(2, result.ContentCheckResults.Paragraphs);
            // The #top fragments are dropped, &amp; decodes in the query, and a bare #top becomes
            // Root. The other host, mailto and the a tag without href are left out.
            Assert.Equal(new[] { Root + "about", Root + "news/today", Root + "shop?x=1&y=2", Root },
                result.NewListOFURLSToCheck.Select(link => link.destinationURL));
            // DataHolder is static, so the test checks only the change from the values read before
            // the call.
            Assert.Equal(pages + 1, DataHolder.PagesCrawledOk);
            Assert.Equal(words + 6, DataHolder.TotalWordsFound);
            Assert.Equal(paragraphs + 2, DataHolder.TotalParagraphsFound);
            Assert.Equal(DataHolder.TotalWordsFound / DataHolder.PagesCrawledOk, DataHolder.AvergeWordsPerPage);
        }

        /// <summary>
        /// The three cases are a 404, a 200 served as text/plain, and a port where nothing listens;
        /// that request throws before any status, so httpCode stays null.
        /// </summary>
        [Theory]
        [InlineData("missing", "404")]
        [InlineData("data.txt", "200")]
        [InlineData(null, null)]
        public void FailedDownloadGivesNoCountsLinksOrTotals(string path, string httpCode)
        {
            string address = path == null ? "http://127.0.0.1:" + FreePort() + "/" : Root + path;
            Checker checker = new Checker();
            int pages = DataHolder.PagesCrawledOk;

            URLDownloadResult download = checker.DownloadURL(address);
            URLCheckResultObject result = checker.CheckDownloadedPage(
                new URLsToCheckObject { URLAddress = address, Host = "127.0.0.1" }, download);

            Assert.True(download.error);
            Assert.Equal(httpCode, download.httpCode);
            Assert.NotNull(download.errorType);
            Assert.Null(download.html);
            Assert.False(result.ContentCheckResults.WorkedOut);
            Assert.Empty(result.NewListOFURLSToCheck);
            Assert.Equal(pages, DataHolder.PagesCrawledOk);
        }
    }
}
