namespace content_counter
{
    /// <summary>
    /// This is here only because C# does not have a last string function
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// Returns the last tail_length characters, or the whole string when it is shorter, so
        /// "abc".GetLast(5) gives "abc".
        /// </summary>
        public static string GetLast(this string source, int tail_length)
        {
            if (tail_length >= source.Length)
                return source;
            return source.Substring(source.Length - tail_length);
        }
    }
}
