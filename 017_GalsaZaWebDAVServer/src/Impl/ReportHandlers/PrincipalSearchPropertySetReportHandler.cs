/*
 * Answers the DAV: principal-search-property-set report for principal folders by streaming XML
 * straight to the response output stream. AppliesTo admits only IPrincipalFolder items, which lets
 * HandleReportAsync cast the item without checking it. The engine's encoding sets both the
 * content-type charset and the writer's encoding, so the two agree. Each searchable property
 * becomes one principal-search-property element, holding an empty prop child and a description
 * tagged with its language.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Extensibility;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using Environment = System.Environment;

namespace GalsaZa.WebDAV.Server.Impl.ReportHandlers
{
    /// <summary>
    /// Handles <see cref="WebDAVClient.Methods.PrincipalSearchPropertySetReport"/>. 
    /// </summary>
    [ReportHandler("principal-search-property-set", "DAV:")]
    class PrincipalSearchPropertySetReportHandler : ReportHandlerBase
    {
        /// <summary>
        /// Namespace URI of every element the report writes, bound to the "d" prefix when the root
        /// element opens.
        /// </summary>
        protected const string nsDav = "DAV:";

        /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IPrincipalFolder;
        }

        /// <inheritdoc />
        public override async Task HandleReportAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement reportElement)
        {
            IPrincipalFolder aclItem = (IPrincipalFolder)item;
            DavEngineAsync engine = context.Engine as DavEngineAsync;
            context.Response.ContentType = "application/xml; charset=" + engine.ContentEncoding.WebName;
            context.Response.ContentEncoding = engine.ContentEncoding;

            // Elements go to the output stream as they are written; Indent follows the engine's
            // formatting setting.
            XmlWriter msWriter = XmlWriter.Create(context.Response.OutputStream, new XmlWriterSettings { Async = true, Encoding = engine.ContentEncoding, Indent = engine.OutputXmlFormatting });

            await msWriter.WriteStartDocumentAsync();
            await msWriter.WriteStartElementAsync("d", "principal-search-property-set", nsDav);

            foreach (PropertyDescription propDesc in (await aclItem.GetPrincipalSearcheablePropertiesAsync()).ToList())
            {
                await msWriter.WriteStartElementAsync("d", "principal-search-property", nsDav);
                await msWriter.WriteStartElementAsync("d", "prop", nsDav);
                // Empty element named by the property's own local name and namespace; a null
                // prefix leaves the choice of prefix to the writer.
                await msWriter.WriteElementStringAsync(null, propDesc.Name.Name, propDesc.Name.Namespace, string.Empty);
                await msWriter.WriteEndElementAsync();
                await msWriter.WriteStartElementAsync("d", "description", nsDav);
                await msWriter.WriteAttributeStringAsync("xml", "lang", null, propDesc.Lang);
                await msWriter.WriteStringAsync(propDesc.Description);
                await msWriter.WriteEndElementAsync();
                await msWriter.WriteEndElementAsync();
            }

            // Closes the root element; the flush then pushes any buffered output to the stream
            // before the method returns.
            await msWriter.WriteEndElementAsync();
            await msWriter.WriteEndDocumentAsync();
            await msWriter.FlushAsync();
        }
    }
}
