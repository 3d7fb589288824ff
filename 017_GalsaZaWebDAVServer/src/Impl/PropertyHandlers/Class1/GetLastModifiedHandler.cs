/*
 * Writes DAV:getlastmodified for every item in RFC 1123 form, using fixed English date names, and
 * marks it for allprop. An unset date leaves the property out.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Threading.Tasks;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Class1 
{
    [PropertyHandler("getlastmodified", "DAV:")]
    class GetLastModifiedHandler : PropertyHandlerBase
    {
        /// <summary>
        /// Fixed en-US format info keeps day and month names in English whatever culture the server
        /// runs in.
        /// </summary>
        private readonly DateTimeFormatInfo dtFormat = new CultureInfo("en-US").DateTimeFormat;

        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            DateTime modified = item.Modified;
            // DateTime.MinValue marks an unknown date and stops the element from being written.
            if (modified != DateTime.MinValue)
            {
                await writer.WriteStartElementAsync(null, "getlastmodified", nsDav);
                // RFC1123Pattern appends GMT as literal text and does no conversion. Modified must
                // therefore already be in UTC for the written time to be right.
                await writer.WriteStringAsync(modified.ToString(dtFormat.RFC1123Pattern, dtFormat));
                await writer.WriteEndElementAsync();
            }
        }

        public override bool IncludeInAllProp
        {
            get { return true; }
        }
    }
}
