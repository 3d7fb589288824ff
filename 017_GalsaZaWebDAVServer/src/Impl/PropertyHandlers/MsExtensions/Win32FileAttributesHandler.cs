using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;
using System.IO;
using GalsaZa.WebDAV.Server.MicrosoftExtensions;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.MsExtensions
{
    /// <summary>
    /// Special property handler that returns Win32FileAttributes property. Value is returned as hex, like "00000020".
    /// </summary>
    [PropertyHandler("Win32FileAttributes", "urn:schemas-microsoft-com:")]
    internal class Win32FileAttributesHandler : PropertyHandlerBase
    {
        /// <summary>
        /// Indicates wether this handler is applicable to provided <param name="item" />.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IMsItem;
        }

        /// <summary>
        /// Writes custom properties to XmlWriter
        /// </summary>
        /// <param name="writer">XmlWriter to write property to</param>
        /// <param name="item">item to write property value for</param>
        /// <param name="context">Context.</param>
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IMsItem msItem = item as IMsItem;
            // Eight zero-padded lowercase hex digits; for example, Archive (32) becomes
            // "00000020".
            string val = string.Format("{0:x8}", (int)await msItem.GetFileAttributesAsync());
            // The "Z" prefix is fixed for the urn:schemas-microsoft-com: namespace.
            await writer.WriteElementStringAsync("Z", "Win32FileAttributes", "urn:schemas-microsoft-com:", val);
        }

        /// <summary>
        /// Updates property
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="item">Item being updated.</param>
        /// <param name="value">XElement containing property value</param>
        public override async Task UpdateAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement value)
        {
            // The value is parsed as hex with no "0x" prefix; bad text throws a FormatException,
            // which is not turned into a multistatus error.
            FileAttributes val = (FileAttributes)int.Parse(value.Value, NumberStyles.HexNumber);
            IMsItem msItem = item as IMsItem;
            await msItem.SetFileAttributesAsync(val);
        }

        /// <summary>
        /// Indicates wether property is readonly or can be changed by PROPPATCH
        /// </summary>
        public override bool IsReadonly
        {
            // Writable, so PROPPATCH can set the attributes.
            get { return false; }
        }

        /// <summary>
        /// Indicates whether property should be written in allprop call or not
        /// </summary>
        public override bool IncludeInAllProp
        {
            get { return true; }
        }
    }
}
