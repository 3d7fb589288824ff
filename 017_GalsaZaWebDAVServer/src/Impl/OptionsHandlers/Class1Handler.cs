using GalsaZa.WebDAV.Server.Extensibility;


namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that provides information Class1 compliance.
    /// </summary>
    [OptionsHandler("1")]
    class Class1Handler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            // Class 1 is reported for every item, including those that implement no optional
            // interface.
            return true;
        }
    }
}
