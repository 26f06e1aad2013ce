namespace content_counter
{
    /// <summary>
    /// A link found on a crawled page
    /// </summary>
    public class LinkObject
    {
        public string destinationURL;
    }
}
