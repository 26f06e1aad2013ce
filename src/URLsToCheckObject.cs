namespace content_counter
{
    /// <summary>
    /// A URL waiting to be crawled, with the host that its links must stay on
    /// </summary>
    public class URLsToCheckObject
    {
        public string URLAddress;
        public string Host;
    }
}
