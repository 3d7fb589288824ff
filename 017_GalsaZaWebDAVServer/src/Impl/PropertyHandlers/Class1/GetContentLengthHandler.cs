/*
 * Writes DAV:getcontentlength for items that expose content and marks it for allprop. A length
 * that is not known is left out instead of being written.
 */
using System;
using System.Xml;
using System.Threading.Tasks;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Class1 
{
    /// <summary>
    /// Handler of an item's content length.
    /// </summary>
    [PropertyHandler("getcontentlength", "DAV:")]
    class GetContentLengthHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return (item is IContent);
        }

        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            long contentLength = ((IContent)item).ContentLength;
            // A negative length means unknown, and the whole element is skipped. Zero passes the
            // check, so an empty file reports 0.
            if (contentLength >= 0)
            {
                await writer.WriteStartElementAsync(null, "getcontentlength", nsDav);
                // Negative values never reach this call, so the text is plain digits, for example
                // 1024.
                await writer.WriteStringAsync(contentLength.ToString());
                await writer.WriteEndElementAsync();
            }
        }

        public override bool IncludeInAllProp
        {
            get { return true; }
        }
    }
}
