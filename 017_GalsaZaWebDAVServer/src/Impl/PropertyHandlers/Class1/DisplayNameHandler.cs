/*
 * Gives every item a DAV:displayname taken from its Name, and marks the property for allprop
 * responses.
 */
using System;
using System.Threading.Tasks;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Class1 
{
    [PropertyHandler("displayname", "DAV:")]
    class DisplayNameHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            // A null Name becomes an empty string, so the element is still written with empty text
            // rather than left out.
            string displayName = item.Name ?? "";
            await writer.WriteElementStringAsync(null, "displayname", nsDav, displayName);
        }

        public override bool IncludeInAllProp
        {
            get { return true; }
        }
    }
}
