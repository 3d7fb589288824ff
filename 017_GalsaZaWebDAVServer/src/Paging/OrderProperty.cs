namespace GalsaZa.WebDAV.Server.Paging
{

    /// <summary>
    /// Defines sorting order of the property.
    /// </summary>
    public struct OrderProperty
    {
        /// <summary>
        /// Indicates the property to sort on.
        /// </summary>
        public PropertyName Property { get; set; }

        /// <summary>
        /// True if ascending order, false otherwise.
        /// </summary>
        public bool Ascending { get; set; }

        /// <summary>
        /// Creates new <see cref="OrderProperty"/> instance.
        /// </summary>
        /// <param name="name">Name and namespace of this property.</param>
        /// <param name="ascending">True if ascending order, false otherwise.</param>
        public OrderProperty(PropertyName name, bool ascending)
        {
            // As a struct, a default instance has a null Property and Ascending false, meaning
            // descending.
            Property = name;
            Ascending = ascending;
        }
    }
}
