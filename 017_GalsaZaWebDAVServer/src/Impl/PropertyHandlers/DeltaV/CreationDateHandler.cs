/*
 * Writes DAV:creationdate for every item as an ISO-style UTC timestamp and marks it for allprop.
 * An unset date leaves the property out.
 */
using System;
using System.Threading.Tasks;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    //http://www.webdav.org/specs/rfc3253.html#PROPERTY_creationdate
    [PropertyHandler("creationdate", "DAV:")]
    class CreationDateHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true; //All version-controlled resources and all version resources MUST support this OPTIONAL property.
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            DateTime created = item.Created;
            // DateTime.MinValue means unknown, so the property is skipped rather than written with
            // year 0001.
            if (created == DateTime.MinValue)
            {
                return;
            }

            await writer.WriteStartElementAsync(null, "creationdate", nsDav);
            // The quoted separators keep the output free of culture settings. The trailing Z is
            // literal text with no conversion, so Created must already be in UTC.
            await writer.WriteStringAsync(created.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'"));
            await writer.WriteEndElementAsync();
        }

        public override bool IncludeInAllProp
        {
            get { return true; }
        }
    }
}
