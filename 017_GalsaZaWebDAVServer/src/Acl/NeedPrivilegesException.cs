using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.MethodHandlers;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// The current user does not have appropriate privilege over the specified resource.
    /// </summary>
    public class NeedPrivilegesException : DavException
    {
        /// <summary>
        /// Entries are kept in insertion order; the same path may appear more than once, with
        /// different privileges.
        /// </summary>
        private readonly IList<KeyValuePair<string, Privilege>> requiredPrivileges = new List<KeyValuePair<string, Privilege>>();

        /// <inheritdoc />
        public NeedPrivilegesException(string message)
            : base(message, DavStatus.FORBIDDEN, new ErrorDetails("DAV:", "need-privileges"))
        {
        }

        /// <summary>Creates a new instance of the <see cref="NeedPrivilegesException" /> class with the specified parameters.</summary>
        /// <param name="message">Error message.</param>
        /// <param name="path">Path.</param>
        /// <param name="privilege">Privilege.</param>
        public NeedPrivilegesException(string message, string path, Privilege privilege)
            : this(message)
        {
            // Convenience constructor that records one missing privilege.
            AddRequiredPrivilege(path, privilege);
        }

        /// <summary>
        /// Gets a collection of missing privileges.
        /// </summary>
        /// <remarks>
        /// <para><see cref="NeedPrivilegesException"/> can contain missing privilege information for multiple WebDAV resources.</para> 
        /// </remarks>
        public IList<KeyValuePair<string, Privilege>> RequiredPrivileges { get { return requiredPrivileges; } }

        /// <summary>
        /// Adds the required privilege for the specified resource path.
        /// </summary>
        /// <param name="path">Path to the resource.</param>
        /// <param name="privilege">Required privilege.</param>
        public void AddRequiredPrivilege(string path, Privilege privilege)
        {
            requiredPrivileges.Add(new KeyValuePair<string, Privilege>(path, privilege));
        }

        /// <summary>
        /// Renders the current exception content as a standalone response.
        /// </summary>
        /// <param name="context">The current operation context.</param>
        /// <param name="item">The item on which the operation is performed.</param>
        /// <param name="renderContent">False if no content should be written for the related resource.</param>
        /// <remarks>
        /// <para>This method provides derived classes a way of rendering the status, content-type and the content of the exception as a 
        /// standalone response.</para>
        /// <para>At the minimum this method should render the status code of the exception using
        /// <see cref="DavResponseExtensions.SetStatusAsync"/>.
        /// </para>
        /// </remarks>
        public override async Task RenderAsync(GalsaZa.Server.ContextAsync<IHierarchyItem> context, GalsaZa.Server.IHierarchyItemBase item, bool renderContent)
        {
            // The 403 status is always set, even when no body is written.
            await context.SetStatusAsync(Code);

            if (renderContent)
            {
                context.Response.ContentType = "application/xml; charset=" + context.Engine.ContentEncoding.WebName;

                context.Response.ContentEncoding = context.Engine.ContentEncoding;

                // Disposing the writer here also closes the response output stream.
                using (var writer = XmlWriter.Create(context.Response.OutputStream, new XmlWriterSettings { Async = true, Encoding = context.Engine.ContentEncoding, Indent = context.Engine.OutputXmlFormatting }))
                {
                    await writer.WriteStartDocumentAsync();
                    await writeBodyAsync(writer, context);
                    await writer.WriteEndDocumentAsync();
                    await writer.FlushAsync();
                }
            }
        }

        /// <see cref="DavException.RenderInlineAsync" path="summary" />
        /// <param name="writer"><see cref="DavException.RenderInlineAsync" path="param[@name='writer']" /></param>
        /// <param name="context"><see cref="DavException.RenderInlineAsync" path="param[@name='context']" /></param>
        public override async Task RenderInlineAsync(XmlWriter writer, GalsaZa.Server.ContextAsync<IHierarchyItem> context)
        {
            await writeBodyAsync(writer, context);
        }

        private async Task writeBodyAsync(XmlWriter writer, GalsaZa.Server.ContextAsync<IHierarchyItem> context)
        {
            // Writes d:error containing need-privileges, with one d:resource (href plus privilege)
            // for each recorded entry.
            await writer.WriteStartElementAsync("d", "error", "DAV:");

            await writer.WriteStartElementAsync(null, ErrorDetails.Value.Name, ErrorDetails.Value.Namespace);

            foreach (var kvp in requiredPrivileges)
            {
                // The message is repeated once for each resource entry, not once per body.
                if (!string.IsNullOrEmpty(Message))
                {
                    await writer.WriteElementStringAsync("d", "responsedescription", "DAV:", Message);
                }

                await writer.WriteStartElementAsync("d", "resource", "DAV:");

                await UrlUtil.WriteHrefAsync(writer, context.Request, kvp.Key, context.Engine.UseFullUris);


                await writer.WriteStartElementAsync("d", "privilege", "DAV:");
                // The privilege element is written empty, in the privilege's own namespace.
                await writer.WriteElementStringAsync(null, kvp.Value.Name, kvp.Value.Namespace, null);
                await writer.WriteEndElementAsync();    // DAV: privilege

                await writer.WriteEndElementAsync();    // DAV: resource
            }

            // Closes the element named by ErrorDetails, here DAV:need-privileges.
            await writer.WriteEndElementAsync();        // error details
            await writer.WriteEndElementAsync();        // d:error
        }

        /// <summary>
        /// Groups only with this very instance, compared by reference, so separate exceptions are
        /// never merged even when their contents match.
        /// </summary>
        public override bool CanGroupWith(DavException other)
        {
            if (other == null)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }
            else
                return false;
        }
    }
}
