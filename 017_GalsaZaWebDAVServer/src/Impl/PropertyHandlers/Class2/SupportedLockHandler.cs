/*
 * Advertises the lock kinds for lockable items as a fixed DAV:supportedlock with two lockentry
 * children: exclusive write and shared write. The output depends only on whether the item
 * implements the lock interface, not on its state. The property is marked for allprop.
 */
using System;
using System.Threading.Tasks;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Class1;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Class2
{
    [PropertyHandler("supportedlock", "DAV:")]
    class SupportedLockHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return (item is GalsaZa.WebDAV.Server.Class2.ILock);
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            // Start and end calls must stay balanced. Each lockentry opens lockscope and locktype
            // and closes them before lockentry itself closes, and the last end call closes
            // supportedlock.
            await writer.WriteStartElementAsync(null, "supportedlock", nsDav);
            await writer.WriteStartElementAsync(null, "lockentry", nsDav);
            await writer.WriteStartElementAsync(null, "lockscope", nsDav);
            await writer.WriteElementStringAsync(null, "exclusive", nsDav, string.Empty);
            await writer.WriteEndElementAsync();
            await writer.WriteStartElementAsync(null, "locktype", nsDav);
            await writer.WriteElementStringAsync(null, "write", nsDav, string.Empty);
            await writer.WriteEndElementAsync();
            // This closes the exclusive lockentry. The shared entry below mirrors it and differs
            // only in the scope child.
            await writer.WriteEndElementAsync();
            await writer.WriteStartElementAsync(null, "lockentry", nsDav);
            await writer.WriteStartElementAsync(null, "lockscope", nsDav);
            await writer.WriteElementStringAsync(null, "shared", nsDav, string.Empty);
            await writer.WriteEndElementAsync();
            await writer.WriteStartElementAsync(null, "locktype", nsDav);
            await writer.WriteElementStringAsync(null, "write", nsDav, string.Empty);
            await writer.WriteEndElementAsync();
            await writer.WriteEndElementAsync();
            // This closes supportedlock. An extra or missing end call here would nest later
            // properties wrongly.
            await writer.WriteEndElementAsync();
        }

        public override bool IncludeInAllProp
        {
            get { return true; }
        }
    }
}
