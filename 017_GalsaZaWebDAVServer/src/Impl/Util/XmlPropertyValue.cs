using System.Xml.Linq;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
	/// <summary>
	/// Property value.
	/// </summary>
	internal class XmlPropertyValue
	{
		/// <summary>
		/// Property name.
		/// </summary>
		public PropertyName QualifiedName { get; set; }
		
		/// <summary>
		/// Property value in XML format.
		/// </summary>
		public XElement Value { get; set; }		
	}
}
