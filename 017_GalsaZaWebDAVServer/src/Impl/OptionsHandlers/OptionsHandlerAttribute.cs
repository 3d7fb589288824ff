using System;

namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Marks the class as an <b>OPTIONS</b> method handler.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    class OptionsHandlerAttribute : Attribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name of the <b>OPTIONS</b> method option.</param>
        public OptionsHandlerAttribute(string name)
        {
            // The name is the feature token this handler contributes to the OPTIONS reply.
            this.Name = name;
        }

        /// <summary>
        /// Gets the name of the <b>OPTIONS</b> method option the associated class or method represents.
        /// </summary>
        public string Name { get; private set; }
    }
}
