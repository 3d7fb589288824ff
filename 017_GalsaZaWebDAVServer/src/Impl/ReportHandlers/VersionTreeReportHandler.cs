/*
 * Answers the version-tree REPORT by finding the version history behind the target item and
 * writing the requested properties of every version in that history as a multistatus response. The
 * target may be a versionable item that has a history, a history itself, or a single version whose
 * versionable item supplies the history.
 */
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.Impl.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace GalsaZa.WebDAV.Server.Impl.ReportHandlers
{
    /// <summary>
    /// version-tree report handler.
    /// </summary>
    [ReportHandler("version-tree", "DAV:")]
    internal class VersionTreeReportHandler : ReportHandlerBase
    {
        protected const string nsDav = "DAV:";

        /// <summary>
        /// Indicates whether this handler is applicable to provided <param name="item" />.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            // A versionable item with no history is accepted only if it is also a history or a
            // version.
            return (item is IVersionableItem && ((IVersionableItem)item).VersionHistory != null) || 
                    (item is IHistory) || (item is IVersion);
        }

        /// <summary>
        /// Handles report command
        /// </summary>
        /// <param name="context">Current HTTP context.</param>
        /// <param name="item">Item to report version tree for.</param>
        /// <param name="reportElement">Report element.</param>
        public override async Task HandleReportAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement reportElement)
        {
            IVersionableItem verItem = item as IVersionableItem;
            IHistory history = item as IHistory;
            // Resolution order: a versionable item's own history comes first, then the history of
            // a version's versionable item, and otherwise the item itself when it is a history.
            if (verItem != null && verItem.VersionHistory != null)
                history = verItem.VersionHistory;
            else if (item is IVersion)
            {
                IVersion version = item as IVersion;
                IVersionableItem versionableItem = await version.GetVersionableItemAsync();
                history = versionableItem.VersionHistory;
            }

            // Reached when none of those routes yields a history, and reported as 409 Conflict.
            if (history == null)
                throw new DavException("Cannot find history", DavStatus.CONFLICT);

            // The same props list is passed to GetVersionSetAsync and used for writing, so the
            // provider knows which properties will be written.
            IList<PropertyName> props = PropertyReader.ReadProps(reportElement);
            IEnumerable<IVersion> versions = await history.GetVersionSetAsync(props);
            await PropertyWriter.WritePropMultistatusResponseAsync(versions.Cast<IHierarchyItem>().ToList(), null, props, context.Engine, context);
        }
    }
}
