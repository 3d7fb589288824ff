namespace GalsaZa.WebDAV.Server.Search
{
    /// <summary>
    /// Encapsulates the search parameters, such as what to search.
    /// </summary>
    public class SearchOptions
    {
        /// <summary>
        /// Creates an instance of class <see cref="SearchOptions"/>.
        /// </summary>
        internal SearchOptions()
        {
        }

        /// <summary>
        /// True if file name should be searched.
        /// </summary>
        public bool SearchName
        {
            // Both flags default to false and can be set only inside this library, since the
            // constructor is internal as well.
            get;
            internal set;
        }

        /// <summary>
        /// True if file content should be searched.
        /// </summary>
        public bool SearchContent
        {
            get;
            internal set;
        }
    }
}
