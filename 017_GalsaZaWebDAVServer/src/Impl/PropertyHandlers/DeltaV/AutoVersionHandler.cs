/*
 * Reads and writes the DeltaV auto-version property for versionable items by mapping the
 * AutoVersion enum to and from DAV: element names. WriteAsync emits an auto-version element that
 * is empty for NoAutoVersioning and otherwise holds one child element naming the mode. UpdateAsync
 * reads the local name of the first child in the PROPPATCH value and maps it back to the enum.
 * IsReadonly is false, so PROPPATCH may change the property, and PropertyManager wraps a
 * DavException thrown for an unknown mode into a multistatus error.
 */
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    /// <summary>
    /// Handles auto-version property.
    /// </summary>
    [PropertyHandler("auto-version", "DAV:")]
    internal class AutoVersionHandler : PropertyHandlerBase
    {
        /// <summary>
        /// Indicates wether this handler is applicable to provided <param name="item" />.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            // The `is` test is false for null, so null items and items that are not
            // IVersionableItem are skipped by the property manager.
            return item is IVersionableItem;
        }

        /// <summary>
        /// Writes custom properties to XmlWriter
        /// </summary>
        /// <param name="writer">XmlWriter to write property to</param>
        /// <param name="item">item to write property value for</param>
        /// <param name="context">Context.</param>
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            // AppliesTo has already limited item to IVersionableItem, so when the call comes
            // through PropertyManager this cast is not null.
            IVersionableItem versionableItem = item as IVersionableItem;
            AutoVersion autoVersion = await versionableItem.GetAutoVersionAsync();
            await writer.WriteStartElementAsync(null, "auto-version", nsDav);
            // NoAutoVersioning is written as an empty auto-version element, which is the same
            // shape UpdateAsync reads back as NoAutoVersioning.
            if (autoVersion != AutoVersion.NoAutoVersioning)
            {
                string value = string.Empty;
                switch (autoVersion)
                {
                    case AutoVersion.CheckOutCheckIn:
                        value = "checkout-checkin";
                        break;
                    case AutoVersion.CheckOutUnlockedCheckIn:
                        value = "checkout-unlocked-checkin";
                        break;
                    case AutoVersion.CheckOut:
                        value = "checkout";
                        break;
                    case AutoVersion.LockedCheckOut:
                        value = "locked-checkout";
                        break;
                }
                // The mode is the element name itself, not text content: CheckOut yields an
                // auto-version element containing an empty checkout child in the DAV: namespace.
                await writer.WriteElementStringAsync(null, value, nsDav, null);
            }
            await writer.WriteEndElementAsync();

        }

        /// <summary>
        /// Updates property
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="item">Item being updated.</param>
        /// <param name="value">XElement containing property value</param>
        public override async Task UpdateAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement value)
        {
            IVersionableItem verItem = item as IVersionableItem;
            // Only the first child element counts, and below only its local name is compared, so
            // its namespace is ignored.
            XElement autoversion = value.Elements().FirstOrDefault();
            // Stays empty when the value has no child element, and that selects NoAutoVersioning.
            string val = string.Empty;
            if (autoversion != null)
                val = autoversion.Name.LocalName; 
            
            // When the item is not versionable, the update returns without changing anything and
            // without an error.
            if (verItem != null)
                switch (val)
                {
                    case "checkout-checkin":
                        await verItem.SetAutoVersionAsync(AutoVersion.CheckOutCheckIn);
                        break;
                    case "checkout-unlocked-checkin":
                        await verItem.SetAutoVersionAsync(AutoVersion.CheckOutUnlockedCheckIn);
                        break;
                    case "checkout":
                        await verItem.SetAutoVersionAsync(AutoVersion.CheckOut);
                        break;
                    case "locked-checkout":
                        await verItem.SetAutoVersionAsync(AutoVersion.LockedCheckOut);
                        break;
                    // Example: a PROPPATCH carrying an empty auto-version element turns
                    // auto-versioning off.
                    case "":
                        await verItem.SetAutoVersionAsync(AutoVersion.NoAutoVersioning);
                        break;
                    default:
                        // Any other local name, such as a misspelled mode, rejects the update with
                        // 400 Bad Request.
                        throw new DavException($"Unknown autoversioning mode", DavStatus.BAD_REQUEST);

                }
        }

        /// <summary>
        /// Indicates wether property is readonly or can be changed by PROPPATCH
        /// </summary>
        public override bool IsReadonly
        {
            // Overrides the base default of true so that PROPPATCH may change this property.
            get { return false; }
        }
    }
}
