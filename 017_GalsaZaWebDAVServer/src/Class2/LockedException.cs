using System;
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Class2
{
    /// <summary>
    /// Should be thrown when locked item is not accessible.
    /// </summary>
    public class LockedException : DavException
    {
        public LockedException()
            : base("The item is locked", DavStatus.LOCKED)
        {
        }

        public LockedException(string message)
            : base(message, DavStatus.LOCKED)
        {
        }

        /// <summary>
        /// Creates response with LOCKED status and writes current lock information into the response body
        /// </summary>
        /// <param name="context">Current operation context.</param>
        /// <param name="item">Item on which exception was throw.</param>
        /// <param name="renderContent">True - creates response with LOCK status and writes current lock information into the response body to client,
        /// false - nothing is written. See remarks.</param>
        /// <remarks>
        /// <para>
        /// <paramref name="item"/> can be null if e.g. you are trying to lock root "People" folder.
        /// </para>
        /// </remarks>
        public override async Task RenderAsync(GalsaZa.Server.ContextAsync<IHierarchyItem> context, GalsaZa.Server.IHierarchyItemBase item, bool renderContent)
        {
            // When renderContent is false nothing is written at all, not even the status.
            if (renderContent)
            {
                // With an item, the 423 body is that item's DAV:lockdiscovery; without one, the
                // base exception rendering is used.
                if (item != null)
                {
                    await context.SetStatusAsync(Code);
                    // The charset in Content-Type and the writer's encoding both come from the
                    // engine's ContentEncoding, so the two always agree.
                    context.Response.ContentType = "application/xml; charset=" + context.Engine.ContentEncoding.WebName;

                    context.Response.ContentEncoding = context.Engine.ContentEncoding;

                    // This writer is flushed but not disposed, so the response stream stays open
                    // afterwards.
                    var writer = XmlWriter.Create(context.Response.OutputStream, new XmlWriterSettings { Async = true, Encoding = context.Engine.ContentEncoding, Indent = context.Engine.OutputXmlFormatting });
                    await writer.WriteStartDocumentAsync();
                    await PropertyWriter.WritePropLockDiscoveryAsync(writer, item, context);    // DAV: lockdiscovery
                    await writer.WriteEndDocumentAsync();
                    await writer.FlushAsync();
                }
                else
                {
                    await base.RenderAsync(context, item, true);
                }
            }
        }
    }
}
