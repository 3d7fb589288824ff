/*
 * Writes the calendarserver allowed-sharing-modes property for an IAppleCalendar. Each recognised
 * sharing mode becomes one empty child element.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.Search;
using GalsaZa.WebDAV.Server.Impl.Util;
using System;
using System.Net.Http;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CalDav
{
    /// <summary>
    /// Represents the "allowed-sharing-modes" property handler.
    /// </summary>
    [PropertyHandler("allowed-sharing-modes", "http://calendarserver.org/ns/")]
    class AllowedSharingModes : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            // A direct cast is used, which throws for other item types. AppliesTo restricts the
            // handler to IAppleCalendar.
            IAppleCalendar calendar = (IAppleCalendar)item;

            await writer.WriteStartElementAsync(null, PropertyName.ALLOWED_SHARING_MODES.Name, PropertyName.ALLOWED_SHARING_MODES.Namespace);
            var modes = calendar.AllowedSharingModes;
            // A null mode collection yields an empty allowed-sharing-modes element rather than an
            // error.
            if (modes != null)
            {
                foreach (var mode in modes)
                {
                    // Only CanBeShared and CanBePublished produce output. Any other value is
                    // skipped, and a repeated value is written once per occurrence.
                    if (mode == AppleAllowedSharingMode.CanBeShared)
                    {
                        await writer.WriteElementStringAsync(null, "can-be-shared", "http://calendarserver.org/ns/",
                            string.Empty);
                    }
                    else if (mode == AppleAllowedSharingMode.CanBePublished)
                    {
                        await writer.WriteElementStringAsync(null, "can-be-published", "http://calendarserver.org/ns/",
                            string.Empty);
                    }
                }
            }
            await writer.WriteEndElementAsync();
        }

	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IAppleCalendar;
        }
    }
}
