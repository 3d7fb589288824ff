/*
 * Writes DAV:supported-method-set for every item. The engine decides which method names apply to
 * the item, and each name becomes an empty supported-method element carrying it in a name
 * attribute.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Xml;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    [PropertyHandler("supported-method-set", "DAV:")]
    class SupportedMethodSetHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            // ToList reads the engine's list of method names in full before the outer element
            // opens.
            var methods = (context.Engine as DavEngineAsync).GetMethodsThatApplyTo(item).ToList();

            await writer.WriteStartElementAsync(null, "supported-method-set", nsDav);
            foreach (string methodName in methods)
            {
                await writeSupportedMethodAsync(writer, methodName);
            }
            await writer.WriteEndElementAsync();
        }

        /// <summary>
        /// Writes one empty supported-method element. For example, PROPFIND becomes an element
        /// whose name attribute is PROPFIND.
        /// </summary>
        private static async Task writeSupportedMethodAsync(XmlWriter w, string methodName)
        {
            await w.WriteStartElementAsync(null, "supported-method", nsDav);
            // With a null namespace the attribute stays unqualified, even though the element
            // itself is in the DAV namespace.
            await w.WriteAttributeStringAsync(null, "name", null, methodName);
            await w.WriteEndElementAsync();
        }
    }
}
