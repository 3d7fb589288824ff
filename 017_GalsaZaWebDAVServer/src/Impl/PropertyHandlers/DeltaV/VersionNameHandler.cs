/*
 * Writes DAV:version-name for version resources as the VersionName text, and marks the property
 * for allprop.
 */
using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    //http://www.webdav.org/specs/rfc3253.html#PROPERTY_version-name
    [PropertyHandler("version-name", "DAV:")]
    class VersionNameHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            //All version resources MUST support this MANDATORY property.
            return (item is IVersion);
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            string versionName = (item as IVersion).VersionName;
            // A null VersionName writes an empty element rather than leaving the property out.
            await writer.WriteElementStringAsync(null, "version-name", nsDav, versionName);
        }

        public override bool IncludeInAllProp
        {
            get { return true; }
        }
    }
}
