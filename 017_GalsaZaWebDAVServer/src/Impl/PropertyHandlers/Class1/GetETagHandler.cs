/*
 * Writes DAV:getetag for content items. The stored tag is wrapped in double quotes, and the
 * property is marked for allprop.
 */
using System;
using System.Xml;
using System.Threading.Tasks;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Class1 
{
    /// <summary>
    /// Writes item's entity tag.    
    /// </summary>
    [PropertyHandler("getetag", "DAV:")]
    class GetETagHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return (item is IContent);
        }

        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            string etag = (item as IContent).Etag;
            // A null or empty tag writes no element at all, so clients see the property as absent.
            if (string.IsNullOrEmpty(etag))
            {
                return;
            }
            // The quotes are added here, so Etag is expected to hold the bare value. For example,
            // abc is written as "abc" with the quotes.
            await writer.WriteElementStringAsync(null, "getetag", nsDav, "\"" + etag + "\"");
        }

        public override bool IncludeInAllProp
        {
            get { return true; }
        }
    }
}
