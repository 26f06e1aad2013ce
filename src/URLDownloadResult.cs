namespace content_counter
{
    /// <summary>
    /// Represents the result of a URL download
    /// </summary>
    public class URLDownloadResult
    {
        public bool error;
        public string html;
        public string httpCode;
        public string errorType;
        public string details;
        /// <summary>
        /// Stays 0 unless a download sets it; error decides whether html can be used.
        /// </summary>
        public double downloadTime = 0;

        public string directedTo;
        public string URLBeforeRedirect;
    }
}
