using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.Quota;
using System.Threading.Tasks;
using System.Xml;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Quota
{
    /// <summary>
    /// Handles quota-available-bytes property.
    /// </summary>
    [PropertyHandler("quota-available-bytes", "DAV:")]
    internal class QuotaAvailableBytesHandler : PropertyHandlerBase
    {
        /// <summary>
        /// Indicates wether this handler is applicable to provided <param name="item" />.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            // Applies to any item that implements IQuota, whatever else it is.
            return item is IQuota;
        }

        /// <summary>
        /// Writes custom properties to XmlWriter
        /// </summary>
        /// <param name="writer">XmlWriter to write property to</param>
        /// <param name="item">item to write property value for</param>
        /// <param name="context">Context.</param>
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IQuota quota = item as IQuota;
            Task<long> taskQuotaAvailableBytes = quota.GetAvailableBytesAsync();
            long quotaAvailableBytes = await taskQuotaAvailableBytes;
            // Written as a plain decimal number of bytes using the current culture's number
            // formatting.
            await writer.WriteElementStringAsync(null, "quota-available-bytes", nsDav, quotaAvailableBytes.ToString());
        }

        /// <summary>
        /// Indicates wether property is readonly or can be changed by PROPPATCH
        /// </summary>
        public override bool IsReadonly
        {
            // Quota figures come from the provider and cannot be set through PROPPATCH.
            get { return true; }
        }
    }
}
