using System.Collections.Generic;

namespace content_counter
{
    /// <summary>
    /// The result of crawling one URL
    /// </summary>
    public class URLCheckResultObject
    {
        public int URLID;
        public List<LinkObject> NewListOFURLSToCheck;
        public ContentCheckResultObject ContentCheckResults;
    }

    /// <summary>
    /// The counts for one page; WorkedOut is false when the page could not be downloaded
    /// </summary>
    public class ContentCheckResultObject
    {
        public bool WorkedOut;
        public int Words;
        public int Paragraphs;
    }
}
