/*
 * Handles a WebDAV LOCK request in one of two ways, chosen by whether the request carries an XML
 * body. Without a body, the first lock token from the If header is refreshed with the timeout
 * parsed from the Timeout header. With a body, an empty file is first created under the parent
 * when the URL maps to no item. The item is then locked with the level and owner read from the
 * body and the depth from the Depth header, and the token is returned in Lock-Token. Both paths
 * then write the item's DAV:lockdiscovery, and an item created here is disposed only after that
 * response is written.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Class2;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// LOCK method handler. A request with a lockinfo body locks the item (an unmapped URL gets a new
    /// empty file first); a request without a body refreshes the lock named in the If header.
    /// </summary>
    [MethodHandler("LOCK")]
    internal class LockDavHandler : BaseDavHandler
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            // Null is accepted so that a LOCK on an unmapped URL still reaches
            // ProcessRequestAsync, which creates the item there.
            return item is ILock || item == null;
        }

        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            // Conditional headers are checked before anything else. When the check fails, the
            // handler stops without locking, refreshing or creating anything.
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            // The timeout is parsed before the body is read, so a bad Second-n value throws
            // BAD_REQUEST before any item is created.
            TimeSpan? timeout = GetTimeout(context.Request);
            XDocument lockRequest = await context.Request.GetXmlContentAsync(context.Engine.Logger);
            DavStatus status = DavStatus.OK;
            // This holds only an item created by this request, so the finally block disposes that
            // item and never the one passed in by the caller.
            IHierarchyItem newItem = null;

            try
            {
                if (lockRequest == null)
                {
                    // Refresh: the token comes from the If header.
                    RequireExists(item);
                    // Only the first client lock token is used; any further tokens are ignored.
                    string token = context.Request.GetClientLockTokens().FirstOrDefault();
                    if (token == null)
                        throw new DavException("Lock token is absent", DavStatus.BAD_REQUEST);
                    await RequireItemOfType<ILock>(item).RefreshLockAsync(token, timeout);
                }
                else
                {
                    if (item == null)
                    {
                        string path = context.Request.GetRequestPath();
                        IItemCollection parent = null;
                        try
                        {
                            parent = await UrlUtil.GetParentItemByUrlAsync(context, path);
                            RequireParentExists(parent);
                            RequireItemOfType<ILock>(parent);
                            // The new item is created from Stream.Null with length 0, so it is an
                            // empty file. It is stored in item, which is used for locking and lock
                            // discovery, and in newItem, which is used for disposal.
                            item = newItem = await CreateUtil.CreateItemAsync(parent, UrlUtil.GetItemNameByUrl(context, path), System.IO.Stream.Null, null, 0);
                        }
                        finally
                        {
                            // The parent is released whether creation succeeded or threw.
                            DavEngineAsync.DisposeSafe(parent);
                        }
                        // A lock that created its target answers 201 instead of 200.
                        status = DavStatus.CREATED;
                    }

                    // A DAV:shared element anywhere in the body makes the lock shared. Otherwise
                    // the lock is exclusive, including for a body that names neither scope.
                    LockLevel level = lockRequest.Descendants(XName.Get("shared", nsDav)).Any() ? LockLevel.Shared : LockLevel.Exclusive;
                    XElement owner = lockRequest.Descendants(XName.Get("owner", nsDav)).FirstOrDefault();
                    // A missing Depth header counts as infinity, so only an explicit other depth,
                    // such as 0, makes the lock shallow.
                    bool isDeep = context.Request.GetDepth(Depth.Infinity) == Depth.Infinity;

                    // XElement.Value joins the text of all descendants, so an owner holding an
                    // href child passes that href's text.
                    LockResult result = await RequireItemOfType<ILock>(item).LockAsync(level, isDeep, timeout, owner == null ? null : owner.Value);
                    // For example, a token "abc" is sent as "<opaquelocktoken:abc>".
                    context.Response.AddHeader("Lock-Token", "<opaquelocktoken:" + result.Token + ">");
                }

                // The status is set before any body bytes are written.
                await context.SetStatusAsync(status);

                // The body is the item's DAV:lockdiscovery.
                context.Response.ContentType = "application/xml; charset=" + context.Engine.ContentEncoding.WebName;
                context.Response.ContentEncoding = context.Engine.ContentEncoding;
                XmlWriter writer = XmlWriter.Create(context.Response.OutputStream, new XmlWriterSettings { Async = true, Encoding = context.Engine.ContentEncoding, Indent = context.Engine.OutputXmlFormatting });
                await writer.WriteStartDocumentAsync();
                await writer.WriteStartElementAsync("d", "prop", nsDav);
                await PropertyWriter.WritePropLockDiscoveryAsync(writer, item, context);
                // WriteEndDocumentAsync closes the still-open d:prop element.
                await writer.WriteEndDocumentAsync();
                await writer.FlushAsync();
            }
            finally
            {
                DavEngineAsync.DisposeSafe(newItem);
            }
        }

        /// <summary>
        /// Timeout header as a TimeSpan: "Second-n" or "Infinite" (TimeSpan.MaxValue); null when absent.
        /// </summary>
        private static TimeSpan? GetTimeout(RequestAsync request)
        {
            string timeout;
            // An absent header leaves timeout null, which IsNullOrEmpty treats the same as an
            // empty value.
            request.Headers.TryGetValue("Timeout", out timeout);
            if (string.IsNullOrEmpty(timeout))
                return null;

            // Several comma-delimited values may be listed; the first one understood counts.
            foreach (string timeType in timeout.ToLower().Split(','))
            {
                // The header is lowercased first. For example, "Second-3600, Infinite" returns one
                // hour, and "Infinite, Second-60" returns TimeSpan.MaxValue. Entries that match
                // neither are skipped, and null is returned if no entry matches.
                if (timeType.Contains("second-"))
                {
                    long seconds;
                    // The part after the first '-' is parsed. "second-" followed by nothing gives
                    // an empty string, which fails to parse and throws BAD_REQUEST instead of
                    // falling through to the next entry.
                    if (!long.TryParse(timeType.Split('-')[1].Trim(), out seconds))
                        throw new DavException("Invalid TimeOut value.", DavStatus.BAD_REQUEST);
                    return TimeSpan.FromSeconds(seconds);
                }
                if (timeType.Contains("infinite"))
                    return TimeSpan.MaxValue;
            }
            return null;
        }
    }
}
