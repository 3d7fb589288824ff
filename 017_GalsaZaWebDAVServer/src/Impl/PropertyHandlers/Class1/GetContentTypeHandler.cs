/*
 * Writes DAV:getcontenttype from a content item's ContentType and marks the property for allprop.
 */
using System;
using System.Xml;
using System.Threading.Tasks;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Class1 
{
    //http://www.greenbytes.de/tech/webdav/rfc2068.html#entity.headers
    [PropertyHandler("getcontenttype", "DAV:")]
    class GetContentTypeHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return (item is IContent);
        }

        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            // Nothing skips an empty value here, unlike the length and etag handlers. A null or
            // empty ContentType still writes the element, with no text.
            string contentType = (item as IContent).ContentType;
            await writer.WriteElementStringAsync(null, "getcontenttype", nsDav, contentType);
        }

        public override bool IncludeInAllProp
        {
            get { return true; }
        }
    }
}
