using System;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers
{
    /// <summary>
    /// Property handler attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal class PropertyHandlerAttribute : Attribute
    {
        /// <summary>
        /// Property name
        /// </summary>
        public PropertyName Name { get; private set; }

        /// <summary>
        /// Create attribute specifying simple key = "property value" metadata
        /// </summary>
        /// <param name="name">Property name</param>
        /// <param name="ns">Property namespace</param>
        public PropertyHandlerAttribute(string name, string ns)
        {
            // The name and namespace together form the key that the engine uses to find this
            // property handler.
            Name = new PropertyName(name, ns);
        }
    }
}
