using System;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// Marks a built-in method handler with the HTTP method it serves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal class MethodHandlerAttribute : Attribute
    {
        public MethodHandlerAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }
}
