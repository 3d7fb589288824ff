using System.Xml;
using System.Xml.Linq;
using System.Threading.Tasks;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Extensibility
{
    /// <summary>
    /// This interface is used to add support for properties on item.
    /// </summary>
    public interface IPropertyHandler
    {
        /// <summary>
        /// Writes property value to the XmlWriter.
        /// </summary>
        /// <param name="writer">XmlWriter used to render this property.</param>
        /// <param name="item">WebDAV item.</param>  
        /// <param name="context">Instance of the request context.</param>
        /// <returns>Asynchronous operation.</returns>
        Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context);
        
        /// <summary>
        /// Set the property of the specified item.
        /// </summary>
        /// <param name="context">Instance of the request context.</param>
        /// <param name="item">WebDAV item.</param>  
        /// <param name="value">Property value.</param>
        /// <returns>Asynchronous operation.</returns>
        Task UpdateAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement value);

        /// <summary>
        /// Verifies if this property hander applies to the item.
        /// </summary>
        /// <param name="item">WebDAV item.</param>
        /// <returns>Returns <see langword="true" /> if this property applies to the item, <see langword="false" /> otherwise.</returns>
        bool AppliesTo(IHierarchyItem item);

        /// <summary>
        /// If <see langword="true" /> this property handler implements a read-only property, otherwise the property is read-write.
        /// </summary>    
        bool IsReadonly { get; }

        /// <summary>
        /// Indicates if this property should be included in "allprop" request.
        /// </summary>
        bool IncludeInAllProp { get; }
    }
}
