using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalsaZa.WebDAV.Server.Class2;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Impl.Multistatus;
using GalsaZa.WebDAV.Server.Impl.Util;
using System.Xml;
using GalsaZa.Server;
using System.Collections;
using GalsaZa.WebDAV.Server.Extensibility;

#pragma warning disable 1591

namespace GalsaZa.WebDAV.Server.Impl.Handler.Util
{
    /// <summary>
    /// Serializes multi-status response.
    /// </summary>
    class MultistatusResponseWriter
    {
        /// <summary>
        /// Creates new instance of the class.
        /// </summary>
        /// <param name="engine">Engine of WebDAV server.</param> 
        /// <param name="context">Context.</param>
        public MultistatusResponseWriter(EngineAsync<IHierarchyItem> engine, ContextAsync<IHierarchyItem> context)
        {
            // This constructor leaves msWriter null, so StartMultiStatusResponseAsync must run
            // before any other write.
            this.engine = engine;
            this.context = context;
        }


        /// <summary>
        /// Creates new instance of the class.
        /// </summary>
        /// <param name="engine">Engine of WebDAV server.</param> 
        /// <param name="context">Context.</param>        
        /// <param name="writer">Xml writer object.</param>
        public MultistatusResponseWriter(EngineAsync<IHierarchyItem> engine, ContextAsync<IHierarchyItem> context, XmlWriter writer)
        {
            this.engine = engine;
            this.context = context;

            // With a writer supplied by the caller, elements can be written at once. Calling
            // StartMultiStatusResponseAsync would replace this writer with one on the response
            // stream.
            this.msWriter = writer;
        }


        protected const string nsDav = "DAV:";

        protected XmlWriter msWriter = null;
        /// <summary>
        /// Gets serializer.
        /// </summary>
        public XmlWriter Writer
        {
            get
            {
                return msWriter;
            }
        }

        private EngineAsync<IHierarchyItem> engine;
        private ContextAsync<IHierarchyItem> context;

        /// <summary>
        /// Start writing Multi status response.
        /// </summary>
        public async Task StartMultiStatusResponseAsync(bool includePagingNamespace = false)
        {
            // Status and headers are set before OutputStream is first requested below. A
            // FilterResponse logs its headers the first time its output stream is requested.
            await context.SetStatusAsync(DavStatus.MULTISTATUS);
            // The charset comes from the same engine encoding the XmlWriter uses, so the declared
            // charset and the bytes agree, for example "application/xml; charset=utf-8".
            context.Response.ContentType = "application/xml; charset=" + engine.ContentEncoding.WebName;            
            context.Response.ContentEncoding = engine.ContentEncoding;

            // Async = true is required because every write below uses the Async methods; a writer
            // created without it throws on them.
            msWriter = XmlWriter.Create(context.Response.OutputStream, new XmlWriterSettings() { Async = true, Encoding = engine.ContentEncoding, Indent = engine.OutputXmlFormatting } );

            await msWriter.WriteStartDocumentAsync();
            // The root binds prefix d to DAV:, so child elements written with a null prefix in
            // DAV: reuse d.
            await msWriter.WriteStartElementAsync("d", "multistatus", nsDav);

            if (includePagingNamespace)
            {
                // Declared on the root so paging elements deeper in the document need no
                // declaration of their own.
                await msWriter.WriteAttributeStringAsync("xmlns", "ithitp", null, WebDav.XmlElements.PAGING_NAMESPACE_URL);
            }

            // One xmlns declaration for each distinct prefix and namespace pair among the
            // registered property handlers; handlers without a prefix are skipped. Anonymous types
            // compare by value, so Distinct drops repeated pairs.
            foreach(var propertyName in (context.Engine as DavEngineAsync).propertyHandlers.Where(h=>!String.IsNullOrEmpty(h.Key.Prefix)).Select(h=> new
            {
                h.Key.Prefix, h.Key.Namespace
            }).Distinct())
            {
                await msWriter.WriteAttributeStringAsync("xmlns", propertyName.Prefix, null, propertyName.Namespace);
            }
        }

        /// <summary>
        /// Start response element.
        /// </summary>
        public async Task StartResponseAsync(string path)
        {
            // A null prefix lets the writer reuse the prefix already bound to DAV: on the root.
            await msWriter.WriteStartElementAsync(null, "response", nsDav);
            await WriteHrefAsync(path);
        }


        /// <summary>
        /// End response element.
        /// </summary>
        public async Task EndResponseAsync()
        {
            await msWriter.WriteEndElementAsync();
        }

        /// <summary>
        /// Adds status response.
        /// </summary>
        public async Task AddStatusResponseAsync(ItemExceptionResponse r)
        {
            await StartResponseAsync(r.ItemPath); //<response>
            await msWriter.WriteElementStringAsync(null, "status", nsDav, r.Exception.Code.HttpString);
            await msWriter.WriteStartElementAsync(null, "responsedescription", nsDav);
            // Any inline XML from the exception comes first, then its message text, both inside
            // responsedescription.
            await r.Exception.RenderInlineAsync(msWriter, context);
            if(!string.IsNullOrEmpty(r.Exception.Message))
            {
                await msWriter.WriteStringAsync(r.Exception.Message);
            }
            await msWriter.WriteEndElementAsync();
            await EndResponseAsync();  //</response>
        }

        /// <summary>
        /// Writes Response element.
        /// </summary>
        /// <param name="ir">Response sub-element containing information about some item path and associated status code.</param>
        public async Task AddStatusResponseAsync(ResponseBase ir)
        {
            // Dispatches by runtime type; any other ResponseBase subtype writes nothing.
            if (ir is ItemResponse) await AddStatusResponseAsync(ir as ItemResponse);
            else if (ir is ItemExceptionResponse) await AddStatusResponseAsync(ir as ItemExceptionResponse);
            else if (ir is PropStatResponse) await AddStatusResponseAsync(ir as PropStatResponse);
        }
        
        /// <summary>
        /// Writes Response element.
        /// </summary>
        /// <param name="ir">Response sub-element containing information about some item path and associated status code.</param>
        public async Task AddStatusResponseAsync(ItemResponse ir)
        {
            await StartResponseAsync(ir.ItemPath); //<response>
            await msWriter.WriteElementStringAsync(null, "status", nsDav, ir.Code.HttpString);
            // responsedescription is optional and is left out when empty.
            if (!String.IsNullOrEmpty(ir.ResponseDescription))
            {
                await msWriter.WriteElementStringAsync(null, "responsedescription", nsDav, ir.ResponseDescription);
            }
            await EndResponseAsync();  //</response>
        }

        /// <summary>
        /// Adds 'propstat' information to the status response.
        /// </summary>
        /// <param name="propStats">List of PropStat objects.</param>
        public async Task AddPropStatsAsync(IList<PropStat> propStats)
        {
            foreach (PropStat propStat in propStats)
            {
                await msWriter.WriteStartElementAsync(null, "propstat", nsDav);//<propstat>
                await msWriter.WriteStartElementAsync(null, "prop", nsDav);//    <prop>
                foreach (PropertyValue prop in propStat.Properties)
                {
                    // Each property is written as an empty element, so only its name is reported,
                    // not its value.
                    await msWriter.WriteElementStringAsync(null, prop.QualifiedName.Name, prop.QualifiedName.Namespace, String.Empty);
                }
                await msWriter.WriteEndElementAsync();    //</prop >

                        /*
                    <status> value consists of a Request-Line as defined in Section 5.1 of [RFC2616],
                    with the Status-Code portion defined to contain only a single status code as defined in the Hypertext Transfer Protocol
                    -- HTTP/1.1 [RFC2616].
                    Status code description can be provided in the optional XML element <responsedescription> or
                    omitted entirely. We do not provide Reason-Phrase since this is not really used.
                        */

                // We don't use Request-Line so we won't get exception in eacch property of propstat.
                await msWriter.WriteElementStringAsync(null, "status", nsDav, propStat.Exception != null ? propStat.Exception.Code.HttpString : DavStatus.OK.HttpString);                
                // A null Exception means every property in this group gets DavStatus.OK and no
                // description.
                if (propStat.Exception != null)
                {
                    // The contents of this element MUST be rendered to the response stream with appropriate
                    // escaping characters as needed. [WF-17889]

                    await msWriter.WriteStartElementAsync(null, "responsedescription", nsDav);
                    await propStat.Exception.RenderInlineAsync(msWriter, context);
                    if (!string.IsNullOrEmpty(propStat.Exception.Message))
                    {
                        await msWriter.WriteStringAsync(propStat.Exception.Message);
                    }
                    await msWriter.WriteEndElementAsync();
                }
                await msWriter.WriteEndElementAsync();                              //</propstat>
            }
        }

        /// <summary>
        /// Writes response element wich contains 'propstat' child element with information about client side props and statuses of properties at server.
        /// </summary>
        /// <param name="r">The response object contains the data about the item and its properties.</param>
        public async Task AddStatusResponseAsync(PropStatResponse r)
        {
            await StartResponseAsync(r.ItemPath);                                       //<response>
            await AddPropStatsAsync(r.PropStats);
            if (!String.IsNullOrEmpty(r.ResponseDescription))
            {
                await msWriter.WriteElementStringAsync(null, "responsedescription", nsDav, r.ResponseDescription);
            }
            await EndResponseAsync();                                                   //</response>
        }


        /// <summary>
        /// Stop writing Multistatus response.
        /// </summary>
        public async Task EndMultiStatusResponseAsync()
        {
            // Closes the multistatus root. WriteEndDocumentAsync then closes any elements that are
            // still open.
            await msWriter.WriteEndElementAsync();
            await msWriter.WriteEndDocumentAsync(); 

            // Pushes the buffered XML into the response stream. msWriter is then cleared, so
            // further writes fail until a new StartMultiStatusResponseAsync.
            await msWriter.FlushAsync();
            msWriter = null;
        }

        /// <summary>
        /// Writes href element.
        /// </summary>
        /// <param name="uploadItem">Resource.</param>        
        public async Task WriteItemHrefAsync(IHierarchyItemBase uploadItem)
        {
            await UrlUtil.WriteHrefAsync(msWriter, context.Request, uploadItem.Path, engine.UseFullUris);
        }

        /// <summary>
        /// Writes href element.
        /// </summary>
        /// <param name="path">Logical path to the resource relative to the current relative item without a leading slash symbol.</param>     
        public async Task WriteHrefAsync(string path)
        {
            // engine.UseFullUris is passed through and selects the form of the href value.
            await UrlUtil.WriteHrefAsync(msWriter, context.Request, path, engine.UseFullUris);
        }
    }
}
