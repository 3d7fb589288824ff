using System.Collections.Generic;
using System.Threading.Tasks;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// WebDAV item returned by repository methods to WebDAVEngine.
    /// You should always use <see cref="GalsaZa.Server.ContextAsync{ IT }"/> to create WebDAV items.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    /// <seealso cref="GalsaZa.Server.ContextAsync{IT}"/>
    public interface IHierarchyItem : IHierarchyItemBase
    {
        /// <summary>
        /// Copy item to new location.
        /// </summary>
        /// <param name="destFolder">Destination folder item.</param>
        /// <param name="destName">Name of the destination file or folder.</param>
        /// <param name="deep">True if child items should be copied. False if only collection itself should be copied.</param>
        /// <param name="multistatus">Wraps <see cref="DavException"/> providing detailed errors for hierarchical operations</param>
        Task CopyToAsync(IItemCollection destFolder, string destName, bool deep, MultistatusException multistatus);

        /// <summary>
        /// Move item to new location.
        /// </summary>
        /// <param name="destFolder">Destination folder item.</param>
        /// <param name="destName">Name of the destination file or folder.</param>
        /// <param name="multistatus">Wraps <see cref="DavException"/> providing detailed errors for hierarchical operations</param>
        Task MoveToAsync(IItemCollection destFolder, string destName, MultistatusException multistatus);

        /// <summary>
        /// Delete item.
        /// </summary>
        /// <param name="multistatus">Wraps <see cref="DavException"/> providing detailed errors for hierarchical operations</param>
        Task DeleteAsync(MultistatusException multistatus);

        /// <summary>
        /// Get list of item properties. Get dead and live properties for the specified item.
        /// </summary>
        /// <param name="props">List of item's properties to get values for</param>
        /// <param name="allprop">If true ignore props parameter and return all dead and live properties.</param>
        /// <returns>List of item properties.</returns>
        Task<IEnumerable<PropertyValue>> GetPropertiesAsync(IList<PropertyName> props, bool allprop);

        /// <summary>
        /// Gets a list of supported dead and live properties for the specified item.
        /// </summary>
        /// <returns>List of supported dead and live properties for the specified item.</returns>
        Task<IEnumerable<PropertyName>> GetPropertyNamesAsync();

        /// <summary>
        /// Update properties.
        /// </summary>
        /// <param name="setProps">List of properties to be set (updated).</param>
        /// <param name="delProps">List of properties to be deleted.</param>
        /// <param name="multistatus">Wraps <see cref="DavException"/> providing detailed errors for hierarchical operations.</param>
        /// <remarks>
        /// <para>This property can return live or dead properties as defined by <see cref="PropertyName.IsLive"/> property.</para>
        /// <para>In case of update errors (for example forbidden to update specified properties),
        /// this method will either throw an exception of type <see cref="DavException"/> or an exception of type<see cref="AggregateException">AggregateException</see>
        /// that will contain one or more nested exceptions of type <see cref="DavException" />.</para>
        /// </remarks>
        Task UpdatePropertiesAsync(IList<PropertyValue> setProps, IList<PropertyName> delProps, MultistatusException multistatus);
    }
}
