using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;

namespace content_counter
{
    /// <summary>
    /// The crawl step of a worker: downloads one page, counts its words and paragraphs and collects
    /// its links on the same host
    /// </summary>
    public class Checker
    {
        /// <summary>
        /// One client shared by every worker, so connections are reused
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// Waits for the delay between requests, then downloads and checks the page. It does not
        /// throw, as a throw would end the worker task.
        /// </summary>
        public URLCheckResultObject PerformCheckOnURL(URLsToCheckObject URLObject, MainWindow mainWindow)
        {
            CrawlConnectionManager.CanWeSentRequestYet();
            return CheckDownloadedPage(URLObject, DownloadURL(URLObject.URLAddress));
        }

        /// <summary>
        /// Downloads the address; a failed request, a status that is not 2xx or content that is not
        /// HTML comes back with error set instead of a throw
        /// </summary>
        public URLDownloadResult DownloadURL(string URLAddress)
        {
            URLDownloadResult result = new URLDownloadResult { URLBeforeRedirect = URLAddress };
            Stopwatch timer = Stopwatch.StartNew();
            try
            {
                using (HttpResponseMessage response = Client.GetAsync(URLAddress).GetAwaiter().GetResult())
                {
                    result.httpCode = ((int)response.StatusCode).ToString();
                    // the address after any redirects
                    result.directedTo = response.RequestMessage.RequestUri.ToString();
                    string mediaType = response.Content.Headers.ContentType?.MediaType ?? "";
                    if (!response.IsSuccessStatusCode)
                    {
                        result.error = true;
                        result.errorType = "HTTP status";
                        result.details = result.httpCode + " " + response.ReasonPhrase;
                    }
                    else if (!mediaType.Contains("html"))
                    {
                        result.error = true;
                        result.errorType = "Not HTML";
                        result.details = mediaType;
                    }
                    else
                        result.html = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                result.error = true;
                result.errorType = ex.GetType().Name;
                result.details = ex.Message;
            }
            result.downloadTime = timer.Elapsed.TotalSeconds;
            return result;
        }

        /// <summary>
        /// Counts the paragraphs that hold text and their words, collects the links on the
        /// URLObject's host and adds the page to DataHolder's totals. A failed download gives no
        /// counts and no links.
        /// </summary>
        public URLCheckResultObject CheckDownloadedPage(URLsToCheckObject URLObject, URLDownloadResult download)
        {
            URLCheckResultObject result = new URLCheckResultObject
            {
                NewListOFURLSToCheck = new List<LinkObject>(),
                ContentCheckResults = new ContentCheckResultObject()
            };
            if (download.error)
                return result;

            HtmlDocument document = new HtmlDocument();
            document.LoadHtml(download.html);

            // words are split on white space once entities such as &nbsp; are decoded
            foreach (HtmlNode paragraph in document.DocumentNode.Descendants("p"))
            {
                int words = HtmlEntity.DeEntitize(paragraph.InnerText)
                    .Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length;
                if (words == 0)
                    continue;
                result.ContentCheckResults.Paragraphs++;
                result.ContentCheckResults.Words += words;
            }
            result.ContentCheckResults.WorkedOut = true;

            // links are made absolute against the page's address, and the #fragment is dropped
            Uri pageAddress = new Uri(download.directedTo);
            foreach (HtmlNode link in document.DocumentNode.Descendants("a"))
            {
                string href = HtmlEntity.DeEntitize(link.GetAttributeValue("href", ""));
                if (href != "" && Uri.TryCreate(pageAddress, href, out Uri destination)
                    && (destination.Scheme == Uri.UriSchemeHttp || destination.Scheme == Uri.UriSchemeHttps)
                    && destination.Host == URLObject.Host)
                    result.NewListOFURLSToCheck.Add(new LinkObject
                    {
                        destinationURL = destination.GetLeftPart(UriPartial.Query)
                    });
            }

            // several workers add their pages at once
            lock (DataHolder.LockTotals)
            {
                DataHolder.PagesCrawledOk++;
                DataHolder.TotalWordsFound += result.ContentCheckResults.Words;
                DataHolder.TotalParagraphsFound += result.ContentCheckResults.Paragraphs;
                DataHolder.AvergeWordsPerPage = DataHolder.TotalWordsFound / DataHolder.PagesCrawledOk;
            }
            return result;
        }
    }
}
