namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// Information about a single property.
    /// </summary>
    public class PropertyValue
    {
        /// <summary>
        /// Creates new <see cref="PropertyValue"/> instance.
        /// </summary>
        public PropertyValue()
        {

        }

        /// <summary>
        /// Creates new <see cref="PropertyValue"/> instance.
        /// </summary>
        /// <param name="name">Name of this property.</param>
        public PropertyValue(PropertyName name)
        {
            // Value is left null when only the name is given.
            this.QualifiedName = name;
        }

        /// <summary>
        /// Creates new <see cref="PropertyValue"/> instance.
        /// </summary>
        /// <param name="name">Name and namespace of this property.</param>
        /// <param name="value">Property value.</param>
        public PropertyValue(PropertyName name, string value)
        {
            this.QualifiedName = name;
            // A null value is allowed; the multistatus exception uses it to report an error for a
            // property without a value.
            this.Value = value;
        }

        /// <summary>
        /// Value of this property.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Name and namespace of this property.
        /// </summary>
        public PropertyName QualifiedName { get; set; }

    }
}
