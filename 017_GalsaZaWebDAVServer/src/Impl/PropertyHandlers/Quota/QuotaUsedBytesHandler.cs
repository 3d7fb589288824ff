using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.Quota;
using System.Threading.Tasks;
using System.Xml;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Quota
{
    /// <summary>
    /// Handler that returns quota-used-bytes property.
    /// </summary>
    [PropertyHandler("quota-used-bytes", "DAV:")]
    internal class QuotaUsedBytesHandler : PropertyHandlerBase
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
            Task<long> taskQuotaUsedBytes = quota.GetUsedBytesAsync();
            long quotaUsedBytes = await taskQuotaUsedBytes;
            // Written as a plain decimal number of bytes using the current culture's number
            // formatting.
            await writer.WriteElementStringAsync(null, "quota-used-bytes", nsDav, quotaUsedBytes.ToString());
        }

        /// <summary>
        /// Indicates wether property is readonly or can be changed by PROPPATCH
        /// </summary>
        public override bool IsReadonly
        {
            // Used space comes from the provider and cannot be set through PROPPATCH.
            get { return true; }
        }
    }
}
