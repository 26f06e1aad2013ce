namespace content_counter
{
    /// <summary>
    /// A row of the results grid
    /// </summary>
    public class DataGridPageResult
    {
        public int PageId { get; set; }
        public string URLAddress { get; set; }
        public int WordsFound { get; set; }
    }
}
