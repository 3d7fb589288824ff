using System;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers
{
    /// <summary>
    /// Report handler attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal class ReportHandlerAttribute : Attribute
    {
        /// <summary>
        /// Report name
        /// </summary>
        public PropertyName Name { get; private set; }

        /// <summary>
        /// Create attribute specifying simple key = "Report value" metadata
        /// </summary>
        /// <param name="name">Report name</param>
        /// <param name="ns">Report namespace</param>
        public ReportHandlerAttribute(string name, string ns)
        {
            // The name and namespace together form the key used to look up this report handler.
            Name = new PropertyName(name, ns);
        }
    }
}
