/*
 * Writes the calendarserver invite property for an IAppleCalendar. Each SharingInvite becomes a
 * user element containing, in order: its address as a DAV:href, common-name, a status element, an
 * access element and summary.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.Server;
using System;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CalDav
{
    /// <summary>
    /// Represents the "invite" property handler.
    /// </summary>
    [PropertyHandler("invite", "http://calendarserver.org/ns/")]
    class Invite : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IAppleCalendar calendar = (IAppleCalendar)item;
            await writer.WriteStartElementAsync(null, PropertyName.INVITE.Name, PropertyName.INVITE.Namespace);

            var userInvites = await calendar.GetInviteAsync();

            // A null invite collection yields an empty invite element.
            if (userInvites != null)
            {
                foreach (SharingInvite invite in userInvites)
                {
                    await writer.WriteStartElementAsync(null, "user", "http://calendarserver.org/ns/");
                    await writer.WriteElementStringAsync(null, "href", nsDav, invite.Address);
                    await writer.WriteElementStringAsync(null, "common-name", "http://calendarserver.org/ns/", invite.CommonName);

                    // The status element name is built from the enum name, lower-cased with an
                    // invite- prefix. For example, a value named Accepted gives an invite-accepted
                    // element.
                    string status = "invite-" + invite.Status.ToString().ToLower();
                    await writer.WriteElementStringAsync(null, status, "http://calendarserver.org/ns/", string.Empty);

                    await writer.WriteStartElementAsync(null, "access", "http://calendarserver.org/ns/");
                    // Only ReadWrite produces read-write; every other access value is written as
                    // read.
                    if (invite.Access == SharingInviteAccess.ReadWrite)
                        await writer.WriteElementStringAsync(null, "read-write", "http://calendarserver.org/ns/", string.Empty);
                    else
                        await writer.WriteElementStringAsync(null, "read", "http://calendarserver.org/ns/", string.Empty);
                    await writer.WriteEndElementAsync();

                    await writer.WriteElementStringAsync(null, "summary", "http://calendarserver.org/ns/", invite.Summary);
                    // Closes the user element; the next line closes invite itself.
                    await writer.WriteEndElementAsync();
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
