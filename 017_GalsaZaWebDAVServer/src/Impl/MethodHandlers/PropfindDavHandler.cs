using System.Linq;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.WebDAV.Server.Impl.Handler.Util;
using System.Xml.Linq;

using System.Collections.Generic;
using System.Threading.Tasks;
using GalsaZa.WebDAV.Server.Paging;
using GalsaZa.Server;
using System.Collections;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.CardDav;
using GalsaZa.WebDAV.Server.Impl.Multistatus;
using System.Xml;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// This class processes the PROPFIND request.
    /// </summary>
    [MethodHandler("PROPFIND")]
    internal class PropfindDavHandler : BaseDavHandler
    {
        /// <summary>
        /// List of properties that client didn't specify.
        /// </summary>
        private static readonly List<PropertyName> emptyPropList = new List<PropertyName>();

        /// <summary>
        /// Determines whether this handler can process specified method.
        /// </summary>
        /// <param name="item">Item that is currently processed.</param>
        /// <returns>Returns true when current method can be processed by this class, otherwise false.</returns>
        public override bool AppliesTo(IHierarchyItem item)
        {
            // Every item is accepted here. Existence is checked later, after the DAV header has
            // been added.
            return true;
        }

        /// <summary>
        /// Processes the request.
        /// Handler should read client request and set server response.
        /// For processing lock and unlock requests handler may use LockTokenList class that helps to check it lock token. 
        /// Use engine instance that is passed as constructor parameter to write to log file or check the lock token.
        /// </summary>
        /// <param name="context">Context for the current request.</param>
        /// <param name="item">Item to process request on.</param>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            // The If-* headers are checked first. When they fail, the status is already set and no
            // body is written.
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            // CalDAV, CardDAV
            if (item is ICalendarItem || item is IAddressbookItem)
            {
                // We inject additional DAV header, as CardDAV, CalDAV clients need to have it on PROPFIND request while 
                // discovering collection
                string davHeader = string.Join(", ", (context.Engine as DavEngineAsync).GetOptionsForItem(item).ToArray());
                // CalDAV and CardDAV clients read this header on PROPFIND during collection
                // discovery. Its value joins the engine's options for the item with ", ".
                context.Response.AddHeader("DAV", davHeader);
            }

            BaseDavHandler.RequireExists(item);

            MultistatusResponseWriter msWriter = new MultistatusResponseWriter(context.Engine, context);

            await GeneratePropfindResponseAsync(msWriter, item, context);
        }

        /// <summary>
        /// Generates Propfind response.
        /// </summary>
        /// <param name="msWriter">Util class to write to multistatus response.</param>
        /// <param name="item">Item we are getting properties from.</param>
        /// <param name="context">Current request context.</param>
        public async Task GeneratePropfindResponseAsync(MultistatusResponseWriter msWriter, IHierarchyItemBase item, ContextAsync<IHierarchyItem> context)
        {
            //Process client request.
            bool propname = false;
            bool allprop = false;

            long? offset = null;
            long? nResults = null;

            //Client didn't specify properties.
            IEnumerable<PropertyName> obligatoryProps = emptyPropList;

            IEnumerable<PropertyName> optionalProps = emptyPropList;

            //Client didn't specify property order.
            IList<OrderProperty> orderProps = null;

            //Read request XML.
            XDocument propRequest = await context.Request.GetXmlContentAsync(context.Engine.Logger);
            if (propRequest != null)//If body content is not empty.
            {
                //Read list of requested properties.
                //http://www.ibm.com/developerworks/cn/xml/x-nmspaces.html
                obligatoryProps = PropertyReader.ReadProps(propRequest.Root);

                //allprop option - client wants to receive all property values.
                //This section is not used in most cases. We should return only those that are marked
                //with GalsaZa.WebDAV.Server.PropertyAttribute in AllPropertyNames enum in current implemnetation,
                //because some properties can be big (i.e. base64 encoded user avatar)
                //Win32 clients also use D:allprop - ms-DAV clients.
                if (propRequest.Descendants(XName.Get("allprop", nsDav)).Count() == 1)
                {
                    // With allprop, the obligatory list is the include list, and the optional list
                    // is the engine's allprop set minus those names. Each name therefore appears
                    // in exactly one list.
                    obligatoryProps = PropertyReader.ReadIncludeProps(propRequest.Root);

                    // Clone of all props, not to modify original props list.
                    HashSet<PropertyName> allPropsCopy = new HashSet<PropertyName>((context.Engine as DavEngineAsync).GetAllProp());
                    allPropsCopy.ExceptWith(obligatoryProps); //Remove matching props.
                    optionalProps = allPropsCopy;
                    allprop = true;
                }
                //propname id defined by WebDAV collection specification.
                //Returns property names. propname is used in icCalc to browse server.
                else if (propRequest.Root.Descendants(XName.Get("propname", nsDav)).Count() == 1)
                {
                    propname = true;
                }

                //CardDAV pagination properties.
                XElement limitProps;
                if ((limitProps = propRequest.Root.Descendants(XName.Get("limit", nsDav)).FirstOrDefault()) != null)
                {
                    // Both offset and nresults must be present and numeric once limit is given.
                    // First and long.Parse throw otherwise.
                    offset = long.Parse(limitProps.Descendants(XName.Get("offset", nsDav)).First().Value);
                    nResults = long.Parse(limitProps.Descendants(XName.Get("nresults", nsDav)).First().Value);
                };         

                // Parse sorting params.
                XElement orderByProps;
                if ((orderByProps = propRequest.Root.Descendants(XName.Get("orderby", nsDav)).FirstOrDefault()) != null)
                {
                    orderProps = OrderPropertyReader.ReadProps(orderByProps);
                };                
            }
            else//body is empty.
            {
                // An empty body is treated as allprop over the engine's full property set.
                allprop = true;
                optionalProps = (context.Engine as DavEngineAsync).GetAllProp();
            }

            // The paging form of the response is used only when both offset and nresults were
            // given.
            await msWriter.StartMultiStatusResponseAsync(offset != null && nResults != null);

            //Process depth.
            //Handler never get Depth.None since this method implies folder, which can't have 0 depth.
            Depth depth = context.Request.GetDepth();
            // Depth zero writes only the item itself.
            if (depth == Depth.Zero)//Microsoft Web folders never use Zero depth - always One.
            {
                await WriteElementAsync(msWriter, item, optionalProps, obligatoryProps, propname, allprop, context);
            }
            else if (depth == Depth.One)
            {
                IItemCollection coll = item as IItemCollection;
                if (coll != null)
                {
                    int numDisposed = 0;
                    IEnumerable<IHierarchyItem> children = null;
                    try
                    {
                        // The requested names are passed so the store can prepare those
                        // properties; Union drops duplicates between the two lists.
                        PageResults pageResult = await coll.GetChildrenAsync(optionalProps.Union(obligatoryProps).ToList(), offset, nResults, orderProps);
                        children = pageResult.Page;

                        if (offset != null && nResults != null && pageResult.TotalItems != null)
                        {
                            // The total is written before any response element and only when
                            // paging was requested and the store reported a count.
                            await msWriter.Writer.WriteElementStringAsync("ithitp", "total", null, pageResult.TotalItems.ToString());
                        }

                        // The collection itself comes first, followed by the page of children.
                        await WriteElementAsync(msWriter, item, optionalProps, obligatoryProps, propname, allprop, context);

                        foreach (IHierarchyItem child in children)
                        {
                            await WriteElementAsync(msWriter, child, optionalProps, obligatoryProps, propname, allprop, context);
                            numDisposed++;
                            // Each child is disposed right after it is written. numDisposed counts
                            // these, so the catch block disposes only the children that remain.
                            DavEngineAsync.DisposeSafe(child);
                        }
                    }
                    catch
                    {
                        if (children != null)
                        {
                            // ToArray enumerates children again, and the skip by numDisposed
                            // assumes the same order.
                            IHierarchyItem[] childArray = children.ToArray();
                            for (int i = numDisposed; i < childArray.Length; i++)
                            {
                                DavEngineAsync.DisposeSafe(childArray[i]);
                            }
                        }
                        throw;
                    }
                }
                else
                {
                    await WriteElementAsync(msWriter, item, optionalProps, obligatoryProps, propname, allprop, context);
                }
            }
            else
            {
                // Paging and ordering are accepted only with depth one. Depth infinity rejects
                // them instead of ignoring them.
                if (offset != null || nResults != null)
                {
                    throw new DavException("Depth.Infinity does not support D:limit.");
                }
                if (orderProps != null && orderProps.Count() != 0)
                {
                    throw new DavException("Depth.Infinity does not support D:orderby.");
                }
                await WriteElementRecursiveAsync(msWriter, item, optionalProps, obligatoryProps, propname, allprop, context);
            }

            await msWriter.EndMultiStatusResponseAsync();
        }

        /// <summary>
        /// Writes xml node to multistatus tag for specified folder and its children.
        /// </summary>
        /// <param name="msWriter">Xml text writer.</param>
        /// <param name="item">Item to write to response. If this item if IItemCollection method ir called recursively for every child.</param>
        /// <param name="optionalProps">List of optional props to include to the multistatus</param>
        /// <param name="obligatoryProps">List of obligatory props to include to the multistatus</param>
        /// <param name="propName">{DAV:}propname was specified in request - use WritePropertyNames method.</param>
        /// <param name="allprop">{DAV:}allprop was specified in request.</param>
        /// <param name="context">Current request context.</param>
        private async Task WriteElementRecursiveAsync(MultistatusResponseWriter msWriter, IHierarchyItemBase item, IEnumerable<PropertyName> optionalProps, IEnumerable<PropertyName> obligatoryProps, bool propName, bool allprop, ContextAsync<IHierarchyItem> context)
        {
            await WriteElementAsync(msWriter, item, optionalProps, obligatoryProps, propName, allprop, context);
            IItemCollection folder = item as IItemCollection;
            if (folder != null)
            {
                int numDisposed = 0;
                IEnumerable<IHierarchyItem> children = null;
                try
                {
                    // No paging or ordering is applied in the recursive walk.
                    children = (await folder.GetChildrenAsync(optionalProps.Union(obligatoryProps).ToList(), null, null, null)).Page;
                    foreach (IHierarchyItem child in children)
                    {
                        // The walk is depth-first, so a child's whole subtree is written before
                        // its next sibling.
                        await WriteElementRecursiveAsync(msWriter, child, optionalProps, obligatoryProps, propName, allprop, context);
                        numDisposed++;
                        DavEngineAsync.DisposeSafe(child);
                    }
                }
                catch
                {
                    if (children != null)
                    {
                        IHierarchyItem[] childArray = children.ToArray();
                        for (int i = numDisposed; i < childArray.Length; i++)
                        {
                            DavEngineAsync.DisposeSafe(childArray[i]);
                        }
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes xml node to multistatus response for specified folder itself.
        /// </summary>
        /// <param name="msWriter">Xml text writer.</param>
        /// <param name="item">Item to write to response about.</param>
        /// <param name="optionalProps">List of optional props to include to the multistatus</param>
        /// <param name="obligatoryProps">List of obligatory props to include to the multistatus</param>
        /// <param name="propName">{DAV:}propname was specified in request - use WritePropertyNames method.</param>
        /// <param name="allprop">{DAV:}allprop was specified in request.</param>
        /// <param name="context">Current request context.</param>
        private static async Task WriteElementAsync(MultistatusResponseWriter msWriter, IHierarchyItemBase item, IEnumerable<PropertyName> optionalProps, IEnumerable<PropertyName> obligatoryProps, bool propName, bool allprop, ContextAsync<IHierarchyItem> context)
        {
            await msWriter.Writer.WriteStartElementAsync(null, "response", nsDav);

            await msWriter.WriteItemHrefAsync(item);

            if (propName)
            {
                await msWriter.Writer.WriteStartElementAsync(null, "propstat", nsDav);
                await msWriter.Writer.WriteStartElementAsync(null, "prop", nsDav);
                // Only names are written under propname, so the single propstat always reports
                // 200.
                await WritePropertyNamesAsync(msWriter, item, context);
                await msWriter.Writer.WriteEndElementAsync();
                await msWriter.Writer.WriteElementStringAsync(null, "status", nsDav, "HTTP/1.1 200 OK");
                await msWriter.Writer.WriteEndElementAsync(); //propstat
            }
            else
            {
                await PropertyWriter.WriteProperitesAsync(msWriter, item, optionalProps, obligatoryProps, context.Engine, context, allprop);
            }
            await msWriter.Writer.WriteEndElementAsync();//response
        }

        /// <summary>
        /// Writes list of property names to multistatus tag.
        /// </summary>
        /// <param name="msWriter">Xml text writer.</param>
        /// <param name="baseItem">Item that is currently processed.</param>
        /// <param name="context">Current request context.</param>
        private static async Task WritePropertyNamesAsync(MultistatusResponseWriter msWriter, IHierarchyItemBase baseItem, ContextAsync<IHierarchyItem> context)
        {
            IHierarchyItem item = baseItem as IHierarchyItem;
            IEnumerable<PropertyName> propNames = await item.GetPropertyNamesAsync();
            // Union merges the names the engine knows for the item with the item's own names and
            // drops duplicates.
            IEnumerable<PropertyName> names = (context.Engine as DavEngineAsync).GetPropertiesForItem(item).Union(propNames);
            foreach (PropertyName p in names)
            {
                // Each element is written empty because propname returns names without values.
                await msWriter.Writer.WriteElementStringAsync(p.Prefix, p.Name, p.Namespace, string.Empty);
            }
        }
    }
}
