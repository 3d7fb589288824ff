using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Impl.Util;


namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Acl
{
    /// <summary>
    /// Represents the <b>Owner</b> property that returns the owner of the resource.
    /// </summary>
    [PropertyHandler("owner", "DAV:")]
    class OwnerHandler : PropertyHandlerBase
    {
        /// <summary>
        /// Checks whether this property belongs to the specified IHierarchyItem instance.
        /// </summary>
        /// <param name="item">The item to check for.</param>
        /// <returns>True if this property belongs to the item.</returns>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IAclHierarchyItem;
        }

        /// <summary>
        /// Writes this property to the provided XmlWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter instance for writing the property.</param>
        /// <param name="item">The IHierarchyItem instance that the property belongs to.</param>
        /// <param name="context">The ContextAsync instance with the context of the operation</param>
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            // AppliesTo guarantees that this cast succeeds.
            IAclHierarchyItem aclItem = item as IAclHierarchyItem;
            IPrincipal owner = null;
            try
            {
                // The owner is fetched before any XML is written, so a failure here leaves the
                // writer untouched.
                owner = await aclItem.GetOwnerAsync();

                await writer.WriteStartElementAsync(null, "owner", nsDav);
                // A null owner is written as an empty owner element, not as an error.
                if (owner != null)
                {
                    await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, owner);
                }
            }
            finally
            {
                // The owner is released even when writing fails; DisposeSafe is also reached with
                // a null owner.
                DavEngineAsync.DisposeSafe(owner);
            }
            // The end tag is written outside the try, so an exception from writing the href skips
            // it and propagates.
            await writer.WriteEndElementAsync();
        }

        /// <summary>
        /// Indicates If this property is Read-only
        /// </summary>
        public override bool IsReadonly
        {
            // Returning false lets clients set the owner through a property update, which routes
            // to UpdateAsync.
            get { return false; }
        }


        /// <summary>
        /// Update the value of this property to the specified IHierarchyItem instance.
        /// </summary>
        /// <param name="context">The ContextAsync instance with the context of the operation</param>
        /// <param name="item">The item to update this property for.</param>
        /// <param name="value">New property value</param>
        public override async Task UpdateAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement value)
        {
            IPrincipal user = null;
            try
            {
                // The element text is treated as the URL of the new owner, and the lookup yields
                // null if that URL does not name a principal.
                user = await UrlUtil.GetItemByUrlAsync(context, value.Value) as IPrincipal;
                if (user is null)
                {
                    // An unknown URL and a non-principal target both end up here with a 404.
                    throw new DavException("User is not found.", DavStatus.NOT_FOUND);
                }

                IAclHierarchyItem aclItem = item as IAclHierarchyItem;
                await aclItem.SetOwnerAsync(user);
            }
            finally
            {
                // The resolved principal is disposed whether or not SetOwnerAsync succeeds.
                DavEngineAsync.DisposeSafe(user);
            }
        }
    }
}
