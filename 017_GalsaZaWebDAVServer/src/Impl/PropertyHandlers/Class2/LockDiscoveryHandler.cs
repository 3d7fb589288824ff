/*
 * Exposes DAV:lockdiscovery for lockable items and passes all of the XML output to PropertyWriter.
 * IncludeInAllProp is not overridden, so the base default applies.
 */
using System;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Class1;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Class2
{
    [PropertyHandler("lockdiscovery", "DAV:")]
    class LockDiscoveryHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return (item is GalsaZa.WebDAV.Server.Class2.ILock);
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            // PropertyWriter writes both the element name and its content. This handler writes
            // nothing before or after that call.
            await PropertyWriter.WritePropLockDiscoveryAsync(writer, item, context);
        }
    }
}
