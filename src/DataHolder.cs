namespace content_counter
{
    /// <summary>
    /// The totals of the current crawl, shown by the run's timer task
    /// </summary>
    public static class DataHolder
    {
        /// <summary>
        /// Taken by the workers while they add a page to the totals
        /// </summary>
        public static object LockTotals = new object();

        public static int PagesCrawledOk;
        public static int TotalWordsFound;
        public static int TotalParagraphsFound;
        public static int AvergeWordsPerPage;
    }
}
