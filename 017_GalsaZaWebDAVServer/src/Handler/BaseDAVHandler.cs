/*
 * Shared groundwork for WebDAV method handlers: it holds the current request, response and engine,
 * turns request paths into hierarchy items, reads headers and XML request bodies, and writes DAV:
 * XML answers. ProcessRequest must run first, because every instance helper reads the request and
 * response fields it stores. Multistatus output goes through the single msWriter field:
 * StartMultiStatusResponse, or the first AddStatusResponse, opens it; the Write* property helpers
 * append to it; and EndMultiStatusResponse closes and clears it. Read-only checks, live property
 * updates and WriteChangePropsResponse together produce per-property results grouped by status
 * code.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Xml;
using GalsaZa.WebDAV.Server.Response;
using GalsaZa.WebDAV.Server.DeltaV;
using System.Web;
using System.Globalization;
using GalsaZa.WebDAV.Server;
using System.IO;
using System.Threading;
using GalsaZa.WebDAV.Logger;

namespace GalsaZa.WebDAV.Server.Handler
{
    internal abstract class BaseDAVHandler : IMethodHandler
    {
        public BaseDAVHandler(Engine engine)
        {
            this.engine = engine;
        }

        /// <summary>
        /// Stores the request and response that every helper reads; overriding handlers call this
        /// first, and the item argument is not kept here.
        /// </summary>
        public virtual void ProcessRequest(Request rt, IResponse rs, IHierarchyItem item)
        {
            this.request = rt;
            this.response = rs;
        }

        /// <summary>
        /// Splits a request path into its parent folder and last segment. A query part is removed
        /// and trailing slashes are trimmed first, so "/docs/file.txt?x=1" gives parent "/docs/"
        /// and name "file.txt", and "/docs/sub/" gives parent "/docs/" and name "sub". The parent
        /// path goes through GetItemByPath, so the application path prefix is stripped there. A
        /// missing parent gives null, while an item that is not an IFolder makes the cast throw.
        /// </summary>
        protected IFolder GetParentAndName(string path, out string name)
        {
            int indexQuery = path.IndexOf('?');
            if (indexQuery > 0)
            {
                path = path.Remove(indexQuery);
            }

            path = path.TrimEnd('/');
            int div = path.LastIndexOf('/');
            string parentPath = path.Substring(0, div + 1);
            name = path.Substring(div + 1);
            return (IFolder)GetItemByPath(parentPath);
        }

        /// <summary>
        /// Logs the status line at Info level before setting code and description on the response.
        /// </summary>
        protected void SetStatus(int code, string description)
        {
            FileLogger.WriteMessage(code + " " + description, LogLevel.Info);
            response.StatusCode = code;
            response.StatusDescription = description;
        }

        /// <summary>
        /// Opens a 207 multistatus body. The charset header and the XML writer both use the
        /// engine's encoding, so the declared charset matches the bytes written to
        /// engine.FilterStreamOutput. The multistatus root is left open for response elements and
        /// must be closed by EndMultiStatusResponse.
        /// </summary>
        protected void StartMultiStatusResponse()
        {
            SetStatus(207, "Multi-Status");
            response.ContentType = "text/xml; charset=" + engine.ContentEncoding.WebName;
            FileLogger.WriteMessage("Content-Type: text/xml", LogLevel.Info);
            response.ContentEncoding = engine.ContentEncoding;

            msWriter = new XmlTextWriter(engine.FilterStreamOutput, engine.ContentEncoding);
            msWriter.WriteStartDocument();
            // The "d" prefix bound to DAV: here is reused by every nested element written with
            // nsDav.
            msWriter.WriteStartElement("d", "multistatus", nsDav);
        }

        /// <summary>
        /// Scheme, host and port of the request URL; port 80 is left out, so port 8080 appends
        /// ":8080" and port 80 appends nothing.
        /// </summary>
        protected string RequestHost
        {
            get
            {
                return request.Url.Scheme + "://" + request.Url.Host + (request.Url.Port == 80 ? string.Empty : ":" + request.Url.Port);
            }
        }

        /// <summary>
        /// Writes one response element with href and status for an item, opening the multistatus
        /// body on first use. The item path is joined to the application path and doubled slashes
        /// are collapsed, so application path "/" and item path "/a.txt" give "/a.txt" after the
        /// host.
        /// </summary>
        protected void AddStatusResponse(ItemResponse r)
        {
            string itemUrl = request.ApplicationPath + r.ItemPath;
            string hrefenc = this.RequestHost + itemUrl.Replace("//", "/");

            if (msWriter == null)
                StartMultiStatusResponse();

            msWriter.WriteStartElement("response", nsDav);
            msWriter.WriteElementString("href", nsDav, hrefenc);
            msWriter.WriteElementString("status", nsDav, "HTTP/1.1 " + r.Response.Code + " " + r.Response.Description);
            msWriter.WriteEndElement();
        }
        
        /// <summary>
        /// Closes the multistatus root and document, flushes to the output stream, and clears
        /// msWriter so a later AddStatusResponse starts a fresh body; calling it with no open body
        /// fails on the null writer.
        /// </summary>
        protected void EndMultiStatusResponse()
        {
            msWriter.WriteEndElement();
            msWriter.WriteEndDocument();
            msWriter.Flush();
            msWriter = null;
        }

        /// <summary>
        /// Writes one activelock element into any writer that already has DAV: in scope. The lock
        /// type is always write, while scope, depth, token, timeout and owner come from lockInfo.
        /// </summary>
        protected static void WriteLockInfo(XmlTextWriter w, LockInfo lockInfo)
        {
            w.WriteStartElement("activelock", nsDav);

            w.WriteStartElement("locktype", nsDav);
            w.WriteElementString("write", nsDav, string.Empty);
            w.WriteEndElement();

            w.WriteStartElement("lockscope", nsDav);
            w.WriteElementString(lockInfo.Shared ? "shared" : "exclusive", nsDav, string.Empty);
            w.WriteEndElement();

            w.WriteElementString("depth", nsDav, lockInfo.Deep ? "infinity" : "0");

            w.WriteStartElement("locktoken", nsDav);
            w.WriteElementString("href", nsDav, "opaquelocktoken:" + lockInfo.Token);
            w.WriteEndElement();

            w.WriteStartElement("timeout", nsDav);
            // Timeout.Infinite is -1; any other value is written after "Second-", so 3600 gives
            // "Second-3600".
            if (lockInfo.Timeout == Timeout.Infinite)
                w.WriteString("Infinite");
            else
                w.WriteString("Second-" + lockInfo.Timeout);
            w.WriteEndElement();

            w.WriteStartElement("owner", nsDav);
            w.WriteString(lockInfo.Owner);
            w.WriteEndElement();


            w.WriteEndElement();
        }

        /// <summary>
        /// Writes a standalone DAV: error document holding one empty child element named by error.
        /// It uses a local writer, so the shared msWriter state is untouched, and it sets content
        /// type and encoding but not the status code.
        /// </summary>
        protected void WriteErrors(IResponse response, FilterStreamOutput output, string error) {
            response.ContentType = "text/xml; charset=" + engine.ContentEncoding.WebName;
            response.ContentEncoding = engine.ContentEncoding;

            XmlTextWriter msWriter = new XmlTextWriter(output, engine.ContentEncoding);
            msWriter.WriteStartDocument();
            msWriter.WriteStartElement("d", "error", nsDav);
            // The name is split at its last colon: everything up to and including it becomes the
            // namespace and the rest the element name, so "urn:x:conflict" becomes element
            // "conflict" in namespace "urn:x:".
            if (error.Contains(":")) { //error with namespace | "xmlns="{http://www.w3.org/2000/xmlns/}"
                msWriter.WriteElementString(error.Substring(error.LastIndexOf(":") + 1), //name
                    error.Remove(error.LastIndexOf(":") + 1), //namespace
                    string.Empty);
            } else {
                msWriter.WriteElementString(error, BaseDAVHandler.nsDav, string.Empty);
            }
            msWriter.WriteEndElement();
            msWriter.WriteEndDocument();
            msWriter.Flush();
        }

        /// <summary>
        /// Raw Depth header value, or null when the client sent none; callers interpret it.
        /// </summary>
        protected string Depth
        {
            get
            {
                return request.Headers["Depth"];
            }
        }

        /// <summary>
        /// True when the header is missing or exactly "T"; "F" or any other value gives false.
        /// </summary>
        protected bool Overwrite
        {
            get
            {
                return request.Headers["Overwrite"] == null ||
                    request.Headers["Overwrite"] == "T";
            }
        }

        /// <summary>
        /// Keeps only the absolute path of the Destination URL and URL-decodes it, dropping scheme,
        /// host and query; building the Uri throws when the header is missing or is not an absolute
        /// URL.
        /// </summary>
        protected string Destination
        {
            get
            {
                return HttpUtility.UrlDecode(new Uri(request.Headers["Destination"]).AbsolutePath);
            }
        }

        /// <summary>
        /// A missing target item is reported as 404.
        /// </summary>
        protected static void RequireExists(IHierarchyItem item)
        {
            if (item == null) throw new DavException(404, "Not found");
        }

        /// <summary>
        /// A missing parent collection is reported as 409.
        /// </summary>
        protected static void RequireParentExists(IFolder parent)
        {
            if (parent == null) throw new DavException(409, "Conflict");
        }

        protected void RequireOverwrite()
        {
            if (!Overwrite) throw new DavException(412, "Precondition Failed");
        }

        /// <summary>
        /// Reads the whole request body as text from engine.FilterStreamInput using the request's
        /// content encoding, then parses it as XML. An empty body throws
        /// LockDAVHandler.ContentIsEmpty, and any parse failure is logged and reported as 400. The
        /// namespace manager maps "d" to DAV:, so callers can query with paths such as "d:prop".
        /// </summary>
        protected void InitializeRequestDocumentAndMngr(out XmlDocument requestDocument, out XmlNamespaceManager mgr)
        {
            string xmlString;
            using (StreamReader sr = new StreamReader(engine.FilterStreamInput, request.ContentEncoding))
            {
                xmlString = sr.ReadToEnd();
                if (string.IsNullOrEmpty(xmlString)) throw new LockDAVHandler.ContentIsEmpty();
                requestDocument = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the body are not
                // fetched.
                requestDocument.XmlResolver = null;
                try
                {
                    requestDocument.LoadXml(xmlString);
                }
                catch (Exception ex)
                {
                    FileLogger.WriteMessage(ex.ToString(), LogLevel.Error);
                    throw new DavException(400, "Bad Request");
                }
            }
            mgr = new XmlNamespaceManager(requestDocument.NameTable);
            mgr.AddNamespace("d", nsDav);
        }

        /// <summary>
        /// Writes getlastmodified unless Modified is DateTime.MinValue, which is treated as
        /// unknown; the return value tells whether the element was written.
        /// </summary>
        protected bool WriteModified(IHierarchyItem item)
        {
            DateTime modified = item.Modified;
            
            if (modified != System.DateTime.MinValue)
            {
                // A fixed en-US format keeps day and month names in English whatever the server
                // culture is, as the RFC1123 pattern needs.
                DateTimeFormatInfo df = new CultureInfo("en-US", false).DateTimeFormat;
                msWriter.WriteStartElement("getlastmodified", nsDav);
                msWriter.WriteString(
                    modified.ToString(df.RFC1123Pattern,df));
                msWriter.WriteEndElement();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only resources get getcontentlength; any other item returns false and writes nothing.
        /// </summary>
        protected bool WriteContentLength(IHierarchyItem item)
        {
            IResource resource = item as IResource;
            if (resource != null)
            {
                msWriter.WriteStartElement("getcontentlength", nsDav);
                msWriter.WriteString(resource.ContentLength.ToString());
                msWriter.WriteEndElement();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the item's absolute URL as an href, escaped in three steps. Percent signs become
        /// "%25" first, because UrlPathEncode leaves "%" alone and a literal one would otherwise
        /// read as an escape. UrlPathEncode then escapes spaces and non-ASCII characters, and
        /// finally "&amp;" becomes "%26", so "/a%b &amp; c" ends as "/a%25b%20%26%20c".
        /// </summary>
        protected void WriteItemHref(IHierarchyItem item)
        {
            string url = CreateUrl(item.Path);
            msWriter.WriteElementString("href", nsDav, HttpUtility.UrlPathEncode(url.Replace("%",
                HttpUtility.UrlEncode("%"))).Replace("&", HttpUtility.UrlEncode("&")));
        }

        /// <summary>
        /// Joins host, application path and item path with exactly one slash between the last two:
        /// application path "/dav/" and href "/docs/a.txt" give "/dav/docs/a.txt" after the host.
        /// </summary>
        protected string CreateUrl(string href) {
            return RequestHost +
                request.ApplicationPath.TrimEnd('/') +
                '/' + href.TrimStart('/');
        }

        protected bool NotNullRequestBody() {
            // A seekable input stream counts as a body when its length is above zero; otherwise
            // any stream other than Stream.Null counts.
            return request.InputStream.CanSeek ? request.InputStream.Length > 0 : request.InputStream != Stream.Null;
        }

        /// <summary>
        /// Flags each DAV: property whose name is a protected live property at the same index in
        /// propsro and returns whether any was found. Properties in other namespaces are skipped,
        /// so their slots keep the false of a fresh array; propsro must be at least as long as
        /// props.
        /// </summary>
        protected static bool FindReadOnlyProps(List<Property> props, ref bool[] propsro) {
            bool found = false;
            for (int k = 0; k < props.Count; k++) {
                if (props[k].Namespace == nsDav) {
                    switch (props[k].Name) {
                        case "creationdate":
                        case "displayname":
                        case "getcontentlength":
                        case "getcontenttype":
                        case "getlastmodified":
                        case "resourcetype":
                        case "supportedlock":
                        case "lockdiscovery":
                        case "checkout-set":
                        case "predecessor-set":
                        case "successor-set":
                        case "version-name":
                            propsro[k] = true;
                            found = true;
                            break;
                        default:
                            propsro[k] = false;
                            break;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Updates live properties on the server.
        /// Only DeltaV live properties can be updated.
        /// </summary>
        /// <param name="item">Item to update properties on.</param>
        /// <param name="props">List of properties to update.</param>
        /// <returns>List of properties that has been updated.</returns>
        protected static List<Property> UpdateLiveProperties(IHierarchyItem item, List<Property> props)
        {
            List<Property> updatedLiveProps = new List<Property>();
            IDeltaVItem delItem = item as IDeltaVItem;
            // Items without DeltaV support update nothing and leave props unchanged.
            if (delItem == null) return updatedLiveProps;

            foreach (Property p in props) {
                if (p.Namespace == nsDav) {
                    switch (p.Name)
                    {
                        case "comment":
                            delItem.Comment = p.Value;
                            updatedLiveProps.Add(p);
                            break;
                        case "creator-displayname":
                            delItem.CreatorDisplayName = p.Value;
                            updatedLiveProps.Add(p);
                            break;
                        // auto-version applies only to versionable items; on any other item it is
                        // skipped and stays in props.
                        case "auto-version":
                            IVersionableItem verItem = delItem as IVersionableItem;
                            if (verItem == null)
                                continue;
                            switch (p.Value)
                            {
                                case "checkout-checkin":
                                    verItem.AutoVersion = AutoVersion.CheckOutCheckIn;
                                    break;
                                case "checkout-unlocked-checkin":
                                    verItem.AutoVersion = AutoVersion.CheckOutUnlockedCheckIn;
                                    break;
                                case "checkout":
                                    verItem.AutoVersion = AutoVersion.CheckOut;
                                    break;
                                case "locked-checkout":
                                    verItem.AutoVersion = AutoVersion.LockedCheckOut;
                                    break;
                                // An empty value turns autoversioning off. An unrecognized value
                                // throws 501 at once, and properties handled earlier in the loop
                                // stay applied but are still in props.
                                case "":
                                    verItem.AutoVersion = AutoVersion.NoAutoVersioning;
                                    break;
                                default:
                                    throw new DavException(501, "Not Implemented");
                            }
                            updatedLiveProps.Add(p);
                            break;
                    }
                }
            }

            // Applied properties are removed only after the loop, since removing from a list while
            // enumerating it throws; the caller is left with only the properties still to handle.
            foreach (Property p in updatedLiveProps)
            {
                props.Remove(p);
            }
            return updatedLiveProps;
        }

        /// <summary>
        /// For a version, lists the versions before it. For a checked-out versionable item, lists
        /// the current version of its history and every version before that. Other items get no
        /// element and false.
        /// </summary>
        protected bool WritePredecessorSet(IHierarchyItem item)
        {
            IVersion ver = item as IVersion;
            if (ver != null)
            {
                WritePredecessorSet(ver);
                return true;
            }

            IVersionableItem verItem = item as IVersionableItem;
            if (verItem != null && verItem.CheckedOut)
            {
                msWriter.WriteStartElement("predecessor-set", nsDav);
                // Walks Predecessor links from the current version until null, so a history v1,
                // v2, v3 yields v3, v2, v1.
                for (IVersion currentVersion = verItem.VersionHistory.CurrentVersion; currentVersion != null; currentVersion = currentVersion.Predecessor)
                {
                    WriteItemHref(currentVersion);
                }
                msWriter.WriteEndElement();
                return true;

            }
            return false;
        }
        /// <summary>
        /// Starts from the version's own predecessor, so the version itself is never listed: for v3
        /// the set holds v2 then v1, and for v1 it is empty.
        /// </summary>
        private void WritePredecessorSet(IVersion item)
        {
            IVersion currentVersion = item;
            msWriter.WriteStartElement("predecessor-set", nsDav);
            do
            {
                currentVersion = currentVersion.Predecessor;
                if (currentVersion != null)
                {
                    WriteItemHref(currentVersion);
                }
            }
            while (currentVersion != null);

            msWriter.WriteEndElement();
        }

        /// <summary>
        /// Only versions get a successor-set; other items return false.
        /// </summary>
        protected bool WriteSuccessorSet(IHierarchyItem item)
        {
            IVersion ver = item as IVersion;
            if (ver != null)
            {
                WriteSuccessorSet(ver);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The walk starts after the version itself, so in a history v1, v2, v3 the set for v1
        /// lists v2 then v3, and the set for v3 is empty.
        /// </summary>
        protected void WriteSuccessorSet(IVersion item)
        {
            msWriter.WriteStartElement("successor-set", nsDav);
            IVersion currentVersion = item;
            do
            {
                currentVersion = currentVersion.Successor;
                if (currentVersion != null)
                {
                    WriteItemHref(currentVersion);
                }
            }
            while (currentVersion != null);
            msWriter.WriteEndElement();
        }

        protected bool WriteCheckoutSet(IHierarchyItem item)
        {
            IVersion version = item as IVersion;
            if (version != null)
            {
                WriteCheckoutSet(version);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The element is always written. It lists the versionable item only when that item is
        /// checked out and this version has no successor; for older versions it stays empty.
        /// </summary>
        protected void WriteCheckoutSet(IVersion version)
        {
            msWriter.WriteStartElement("checkout-set", nsDav);
            if (version != null)
            {
                IVersionableItem item = version.VersionableItem;

                if (item.CheckedOut && version.Successor == null)
                {
                    WriteItemHref(item);
                }
            }
            msWriter.WriteEndElement();
        }

        /// <summary>
        /// Any DeltaV item gets the element, even with empty text; other items get nothing.
        /// </summary>
        protected bool WriteCreatorDisplayname(IHierarchyItem item)
        {
            IDeltaVItem delItem = item as IDeltaVItem;
            if (delItem == null) return false;
            msWriter.WriteElementString("creator-displayname", nsDav, delItem.CreatorDisplayName);
            return true;
        }

        protected bool WriteComment(IHierarchyItem item)
        {
            IDeltaVItem delItem = item as IDeltaVItem;
            if (delItem == null) return false;
            msWriter.WriteElementString("comment", nsDav, delItem.Comment);
            return true;
        }

        protected static Property NotFoundProp(string namesp, string name)
        {
            return new Property { Namespace = namesp, Name = name, Value = null };
        }

        /// <summary>
        /// Builds read-only flag arrays for the set and remove lists. An empty list yields a null
        /// array and false, so code reading the arrays must check the list count first, as
        /// CreateFailedResponse does.
        /// </summary>
        protected static void CheckForReadOnlyProps(List<Property> setProps, List<Property> delProps,
            out bool[] setro, out bool[] delro, out bool setroFound, out bool delroFound)
        {

            if (setProps.Count > 0)
            {
                setro = new bool[setProps.Count];
                setroFound = FindReadOnlyProps(setProps, ref setro);
            }
            else
            {
                setro = null;
                setroFound = false;
            }
            if (delProps.Count > 0)
            {
                delro = new bool[delProps.Count];
                delroFound = FindReadOnlyProps(delProps, ref delro);
            }
            else
            {
                delro = null;
                delroFound = false;
            }
        }


        /// <summary>
        /// Writes one response element for the item, with its property results grouped into one
        /// propstat per status code. Live properties that were already applied are first added to
        /// mr as OK results. A multistatus body must already be open.
        /// </summary>
        protected void WriteChangePropsResponse(IHierarchyItem item,
            MultipropResponse mr, List<Property> updatedLiveProps)
        {
            foreach (Property liveProp in updatedLiveProps)
            {
                mr.AddResponses(new PropResponse(liveProp, new OkResponse()));
            }

            PropResponse[] responses = mr.Responses;
            int count = mr.Responses.Length;
            bool[] written = new bool[count];
            for (int k = 0; k < count; k++)
                written[k] = false;

            msWriter.WriteStartElement("response", nsDav);
            WriteItemHref(item);

            // Each entry not yet written opens a propstat and gathers itself and every later entry
            // with the same code: codes 200, 409, 200, 424 give propstats for 200 (entries 0 and
            // 2), 409 (entry 1) and 424 (entry 3). The status text comes from the first entry of
            // each group.
            for (int k = 0; k < count; k++)
            {
                if (!written[k])
                {
                    msWriter.WriteStartElement("propstat", nsDav);
                    msWriter.WriteElementString("status", nsDav,
                        "HTTP/1.1 " + responses[k].Response.Code + " " + responses[k].Response.Description);

                    msWriter.WriteStartElement("prop", nsDav);
                    for (int i = k; i < count; i++)
                        if (responses[i].Response.Code == responses[k].Response.Code)
                        {
                            msWriter.WriteElementString(responses[i].PropName,
                                responses[i].PropNamespace, string.Empty);
                            written[i] = true;
                        }
                    msWriter.WriteEndElement();
                    msWriter.WriteEndElement();
                }
            }

            // responsedescription is written only when it is non-empty.
            if (mr.ResponseDescription != null && mr.ResponseDescription != string.Empty)
            {
                msWriter.WriteElementString("responsedescription", nsDav, mr.ResponseDescription);
            }

            msWriter.WriteEndElement();
        }

        /// <summary>
        /// Builds results for a property change that is not carried out: read-only properties get
        /// Conflict and all others get Failed Dependency, so no property is reported as changed.
        /// Each array is indexed only when its list is non-empty, which matches the nulls from
        /// CheckForReadOnlyProps.
        /// </summary>
        protected static MultipropResponse CreateFailedResponse(List<Property> setProps, List<Property> delProps,
            bool[] setro, bool[] delro)
        {

            MultipropResponse mr = new MultipropResponse();

            if (setProps.Count > 0)
                for (int i = 0; i < setProps.Count; i++)
                {
                    if (setro[i])
                        mr.AddResponses(new PropResponse(setProps[i], new ConflictResponse()));
                    else
                        mr.AddResponses(new PropResponse(setProps[i], new FailedDependencyResponse()));
                }

            if (delProps.Count > 0)
                for (int i = 0; i < delProps.Count; i++)
                {
                    if (delro[i])
                        mr.AddResponses(new PropResponse(delProps[i], new ConflictResponse()));
                    else
                        mr.AddResponses(new PropResponse(delProps[i], new FailedDependencyResponse()));
                }

            return mr;
        }        

        /// <summary>
        /// Decodes path, query and fragment together, so the result keeps any "?" part.
        /// </summary>
        internal static string GetRequestPath(Request request)
        {
            // We urlencode around "+" char, otherwise
            // HttpUtility.UrlDecode converts + to a space.
            return HttpUtility.UrlDecode(
                request.Url.PathAndQuery.Replace("+", HttpUtility.UrlEncode("+")) + request.Url.Fragment);
        }

        protected string RequestPath
        {
            get
            {
                return GetRequestPath(request);
            }
        }

        /// <summary>
        /// Decodes the path and strips the application path by length only, without comparing
        /// characters. With application path "/dav/" and path "/dav/docs/a%20b.txt", the trimmed
        /// prefix "/dav" is cut and the engine gets "/docs/a b.txt". A path no longer than "/dav"
        /// maps to the root "/". An application path of "/" trims to empty and passes the whole
        /// path through.
        /// </summary>
        internal static IHierarchyItem GetItemByPath(Engine engine, Request request, string path) {
            // We urlencode around "+" char, otherwise
            // HttpUtility.UrlDecode converts + to a space.
            path = HttpUtility.UrlDecode(path.Replace("+", HttpUtility.UrlEncode("+")));
            
            string applicationPath = request.ApplicationPath.TrimEnd('/');
            IHierarchyItem item;
            if (applicationPath == string.Empty) {
                item = engine.GetHierarchyItem(path);
            }
            else if (path.Length > applicationPath.Length) {
                item = engine.GetHierarchyItem(path.Substring(applicationPath.Length));
            }
            else {
                item = engine.GetHierarchyItem("/");
            }
            return item;
            
        }

        /// <summary>
        /// Gets item by path. Removes ApplicationPath from beginning of path parameter.
        /// </summary>
        /// <param name="path">Item path.</param>
        /// <returns>Item object.</returns>
        protected IHierarchyItem GetItemByPath(string path) {
            return GetItemByPath(this.engine, this.request, path);
        }

        /// <summary>
        /// Logs each header at Info level before adding it to the response.
        /// </summary>
        internal static void AddHeader(IResponse response, string headerName, string headerValue)
        {
            FileLogger.WriteMessage(headerName + ": " + headerValue, LogLevel.Info);
            response.AddHeader(headerName, headerValue);
        }

        protected void AddHeader(string headerName, string headerValue)
        {
            BaseDAVHandler.AddHeader(response, headerName, headerValue);
        }

        /// <summary>
        /// Writes creationdate unless Created is DateTime.MinValue. The separators are quoted
        /// literals, so they do not follow the culture's date and time separators, and "Z" is
        /// appended as plain text.
        /// </summary>
        protected bool WriteCreated( IHierarchyItem item)
        {
            DateTime created = item.Created;
            if (created == DateTime.MinValue)
                return false;

            msWriter.WriteStartElement("creationdate", nsDav);
            msWriter.WriteString(created.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'"));
            msWriter.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Only resources get getcontenttype.
        /// </summary>
        protected bool WriteContentType( IHierarchyItem item)
        {
            IResource resource = item as IResource;
            if (resource != null)
            {
                msWriter.WriteElementString("getcontenttype", nsDav, resource.ContentType);
                return true;
            }
            return false;
        }

        protected void WriteVersionName(IVersion version)
        {
            msWriter.WriteElementString("version-name", nsDav, version.VersionName);
        }

        /// <summary>
        /// version-name is written only for versions.
        /// </summary>
        protected bool WriteVersionName(IHierarchyItem item)
        {
            IVersion version = item as IVersion;
            if (version !=null)
            {
                WriteVersionName(version);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The WebDAV XML namespace; every element written here uses it, with "d" as its prefix in
        /// output and in XPath queries.
        /// </summary>
        protected const string nsDav = "DAV:";
        /// <summary>
        /// Set by ProcessRequest and null until then.
        /// </summary>
        protected Request request;
        protected IResponse response;
        protected Engine engine;

        /// <summary>
        /// Writer of the open multistatus body. It is null before StartMultiStatusResponse and
        /// after EndMultiStatusResponse, and all Write* property helpers need it to be non-null.
        /// </summary>
        protected XmlTextWriter msWriter;
    }
}
