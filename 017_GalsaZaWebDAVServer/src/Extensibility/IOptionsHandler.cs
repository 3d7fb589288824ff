namespace GalsaZa.WebDAV.Server.Extensibility
{
    /// <summary>
    /// Implements support for OPTIONS method handler.
    /// </summary>
    public interface IOptionsHandler
    {
        /// <summary>
        /// Verifies if this options handler applies to the item specified in request.
        /// </summary>
        /// <param name="item">WebDAV item.</param>
        /// <returns>Returns <see langword="true" /> if this option handler implements support for options specified in this request, <see langword="false" /> otherwise.</returns>
        bool AppliesTo(IHierarchyItem item);
    }
}
