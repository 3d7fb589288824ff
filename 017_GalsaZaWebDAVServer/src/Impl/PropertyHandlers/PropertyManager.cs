/*
 * Dispatches property reads and PROPPATCH updates to the handler registered on the engine under
 * the property's name and namespace. Both async methods return false when no handler is registered
 * or the handler does not apply to the item, which leaves the caller to deal with that property
 * another way. IsReadonly answers from the same registry.
 */
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Extensibility;
using System;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers
{
    internal class PropertyManager
    {
        /// <summary>
        /// Returns true only after the handler has written the property element to w.
        /// </summary>
        public static async Task<bool> WritePropertyAsync(System.Xml.XmlWriter w, PropertyName propName, IHierarchyItemBase baseItem, ContextAsync<IHierarchyItem> context)
        {
            IPropertyHandler handler;
            // context.Engine must be a DavEngineAsync, or this cast throws.
            if (((DavEngineAsync)context.Engine).propertyHandlers.TryGetValue(propName, out handler))
            {
                // A baseItem that is not an IHierarchyItem becomes null, and handlers whose
                // AppliesTo is a type test, such as AutoVersionHandler, then return false.
                IHierarchyItem item = baseItem as IHierarchyItem;
                if (handler.AppliesTo(item))
                {
                    await handler.WriteAsync(w, item, context);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Update properties
        /// </summary>
        /// <param name="propName">Property name</param>
        /// <param name="baseItem">Item to write property for</param>
        /// <param name="value">New value</param>
        /// <param name="context">Context</param>
        /// <returns>Task that will be completed once propery is updated</returns>
        public static async Task<bool> UpdatePropertyAsync(PropertyName propName, IHierarchyItemBase baseItem, XElement value, ContextAsync<IHierarchyItem> context)
        {
            IHierarchyItem item = baseItem as IHierarchyItem;

            IPropertyHandler handler;
            if (!((DavEngineAsync)context.Engine).propertyHandlers.TryGetValue(propName, out handler))
            {
                return false;
            }

            if (!handler.AppliesTo(item))
            {
                return false;
            }

            try
            {
                await handler.UpdateAsync(context, item, value);
                return true;
            }
            catch (DavException ex)
            {
                // Only DavException is wrapped here, tagged with the item path and property name
                // so the multistatus response can name the failing property; other exceptions
                // propagate unchanged.
                var mex = new MultistatusException("Property update failed.");
                mex.AddInnerException(item.Path, propName, ex);
                throw mex;
            }
        }


        /// <summary>
        /// Indicates wether property is readonly or can be changed by PROPPATCH
        /// </summary>
        /// <param name="name">Property name</param>
        /// <param name="engine">DavEngine</param>
        public static bool IsReadonly(PropertyName name, DavEngineAsync engine)
        {
            IPropertyHandler propHandler;
            if (engine.propertyHandlers.TryGetValue(name, out propHandler))
            {
                return propHandler.IsReadonly;
            }

            // A name with no registered handler is reported as writable.
            return false;
        }
    }
}
