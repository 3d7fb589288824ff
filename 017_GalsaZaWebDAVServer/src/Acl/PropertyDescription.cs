namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Describes the search principal properties features. 
    /// </summary>
    public struct PropertyDescription
    {
        /// <summary>
        /// Gets or sets a property name.
        /// </summary>
        public PropertyName Name { get; set; }

        /// <summary>
        /// Gets or sets a property description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a property description language.
        /// </summary>
        public string Lang { get; set; }
    }
}
