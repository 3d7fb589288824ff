using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Extensibility;
using GalsaZa.WebDAV.Server.Impl.Util;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using System.Xml;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers
{
    /// <summary>
    /// Base class for all default property handlers
    /// </summary>
    internal abstract class PropertyHandlerBase : IPropertyHandler
    {
        /// <summary>
        /// Namespace URIs shared by all derived handlers when they write their elements.
        /// </summary>
        protected const string nsDav = "DAV:";
        protected const string nsCalDav = "urn:ietf:params:xml:ns:caldav";
        protected const string nsCardDav = "urn:ietf:params:xml:ns:carddav";

        /// <summary>
        /// Writes xml to xml writer
        /// </summary>
        /// <param name="writer">XmlWriter to write custom properties to</param>
        /// <param name="item">item to get property for</param>
        /// <param name="context">Context</param>
        public abstract Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context);

        /// <summary>
        /// Returns wether this property handler should process current item or not
        /// </summary>
        public abstract bool AppliesTo(IHierarchyItem item);

        /// <summary>
        /// Updates property
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="item">Item being updated.</param>
        /// <param name="value">XElement containing property value</param>
        public virtual async Task UpdateAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement value)
        {
        }

        /// <summary>
        /// Indicates wether property is readonly or can be changed by PROPPATCH
        /// </summary>
        public virtual bool IsReadonly
        {
            // Properties are read-only unless a handler overrides this, so PROPPATCH is rejected
            // by default.
            get { return true; }
        }

        /// <summary>
        /// Write item href
        /// </summary>
        /// <param name="writer">xml writer to write href to</param>
        /// <param name="context">current http context</param>
        /// <param name="engine">engine that was used to perform current request</param>
        /// <param name="item">item to write href of</param>
        protected async Task WriteItemHrefAsync(XmlWriter writer, ContextAsync<IHierarchyItem> context, DavEngineAsync engine, IHierarchyItem item)
        {
            // Whether the href is absolute or relative follows the engine's UseFullUris setting.
            await UrlUtil.WriteHrefAsync(writer, context.Request, item.Path, engine.UseFullUris);
        }

        /// <summary>
        /// Indicates wether property should be written in allprop call or not
        /// </summary>
        public virtual bool IncludeInAllProp
        {
            // Handlers stay out of allprop responses unless they override this to opt in.
            get { return false; }
        }


    }
}
