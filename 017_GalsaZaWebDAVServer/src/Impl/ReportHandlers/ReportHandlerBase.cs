using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Extensibility;

namespace GalsaZa.WebDAV.Server.Impl.ReportHandlers
{
    /// <summary>
    /// Handles <see cref="Methods.Report"/>. 
    /// </summary>
    abstract class ReportHandlerBase : IReportHandler
    {
        /// <inheritdoc />
        public abstract bool AppliesTo(IHierarchyItem item);

        /// <inheritdoc />
        public abstract Task HandleReportAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement reportElement);
    }
}
