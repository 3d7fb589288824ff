using System;
using System.Linq;
using System.Xml.Linq;

namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// Describes a invite to Apple style calendar sharing.
    /// </summary>
    /// <remarks>
    /// <para>Servers may choose to limit sharing to only one user per calendar collection, or by other access barriers.</para>
    /// </remarks>
    public struct AppleShare
    {
        /// <summary>
        /// Creates a new instance of <see cref="AppleShare"/> from the given XML element.
        /// </summary>
        /// <param name="node">XElement that represents the invitee with the following structure: <![CDATA[<CS:share-resource><CS:set><d:href>https://127.0.0.1:444/Calendars/ecpp7yb3zd5zz9avw9tx3b/</d:href><CS:summary>Awesome calendar</CS:summary><CS:common-name>Business</CS:common-name><CS:read-write/></CS:set></CS:share-resource>]]></param>
        /// <returns>Returns a new instance of <see cref="AppleShare"/> struct.</returns>
        public static AppleShare FromXmlNode(XElement node)
        {
            // Starts as Read (the enum default); the element name then decides between withdrawing
            // and setting.
            var invite = new AppleShare();

            if (node.Name.LocalName.Equals("remove", StringComparison.OrdinalIgnoreCase))
            {
                invite.Operation = AppleSharingOperation.Withdraw;
            }
            else if (node.Name.LocalName.Equals("set", StringComparison.OrdinalIgnoreCase))
            {
                invite.Operation = AppleSharingOperation.Read;
            }
            else
            {
                // Any element other than set or remove is rejected, matched case-insensitively by
                // local name in any namespace.
                throw new DavException("This type of sharing operation is not supported. Only set and remove are allowed.");
            }

            

            // Children are matched by local name in any namespace; when a child repeats, the last
            // one wins and unknown children are ignored.
            foreach (XElement element in node.Elements())
            {
                if (element.Name.LocalName.Equals("common-name", StringComparison.OrdinalIgnoreCase)) invite.CommonName = element.Value;
                if (element.Name.LocalName.Equals("href", StringComparison.OrdinalIgnoreCase)) invite.Address = element.Value;
                // A read-write child upgrades a set to ReadWrite; it would also turn a remove into
                // ReadWrite, because the operation is overwritten whatever it was before.
                if (element.Name.LocalName.Equals("read-write", StringComparison.OrdinalIgnoreCase)) invite.Operation = AppleSharingOperation.ReadWrite;
                if (element.Name.LocalName.Equals("summary", StringComparison.OrdinalIgnoreCase)) invite.Summary = element.Value;
            }

            // Fields whose elements are absent stay null.
            return invite;
        }

        /// <summary>
        /// Gets or sets a calendar sharing details.
        /// </summary>
        public AppleSharingOperation Operation { get; set; }

        /// <summary>
        /// A calendar home set resource of the user this share to, such as "https://127.0.0.1:444/Calendars/user/", for example.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets a friendly name of calendar collection to share. 
        /// </summary>
        /// <remarks>
        /// <para>This is not the calendar name, but rather a specific name the sharer designates for the calendar collection they're sharing.</para>
        /// </remarks>
        public string CommonName { get; set; }

        /// <summary>
        /// Gets or sets a descriptive message that should be sent to the invitee along with the sharing invitation.
        /// </summary>
        /// <remarks>
        /// <para>The sharer names their name and other relevant information  </para>
        /// </remarks>
        public string Summary { get; set; }
    }
}
