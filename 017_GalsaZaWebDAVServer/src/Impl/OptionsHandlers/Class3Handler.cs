using GalsaZa.WebDAV.Server.Extensibility;

namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that provides information about Class3 compliance.
    /// </summary>
    [OptionsHandler("3")]
    class Class3Handler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            // Class 3 is reported for every item without condition.
            return true;
        }
    }
}
