using System.Xml.Linq;
using System.Threading.Tasks;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Extensibility
{
    /// <summary>
    /// Report handler specification.
    /// </summary>
    public interface IReportHandler
    {
        /// <summary>
        /// Verifies if this report is executed on the item specified in report request body.
        /// </summary>
        /// <param name="item">WebDAV item.</param>
        /// <returns>Returns <see langword="true" /> if this report applies to the item, <see langword="false" /> otherwise.</returns>
        bool AppliesTo(IHierarchyItem item);

        /// <summary>
        /// Handles report type.
        /// </summary>
        /// <param name="context">Instance of the request context.</param>
        /// <param name="item">WebDAV item.</param>
        /// <param name="reportElement">Report element.</param>
        Task HandleReportAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement reportElement);
    }
}
