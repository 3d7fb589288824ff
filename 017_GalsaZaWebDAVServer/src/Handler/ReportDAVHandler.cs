/*
 * Answers REPORT requests with a multistatus document. ProcessRequest parses the request body into
 * the versionTreeRequest and mgr fields. If the root element is upload-progress it writes one
 * progress entry for each resumable upload. Otherwise it writes a version-tree report, using the
 * item's own version history or, for a version, the history of its versionable item, and any other
 * item gets 409. The report path reads the fields that ProcessRequest filled, so
 * GenerateReportResponse can only be called after that parsing. Every response element is written
 * through msWriter between StartMultiStatusResponse and EndMultiStatusResponse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GalsaZa.WebDAV.Server.Response;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.ResumableUpload;

namespace GalsaZa.WebDAV.Server.Handler
{
    /// <summary>
    /// Handles Report request.
    /// </summary>
    internal class ReportDAVHandler : BaseDAVHandler
    {
        /// <summary>
        /// Parsed request body, set in ProcessRequest and queried again by GenerateReportResponse.
        /// </summary>
        private XmlDocument versionTreeRequest;
        /// <summary>
        /// Resolves the XPath prefixes used below; only "i" is added in this class, and the "d"
        /// prefix used by the version-tree queries is not added here.
        /// </summary>
        private XmlNamespaceManager mgr;

        /// <summary>
        /// Initializes a new instance of the ReportDAVHandler class.
        /// </summary>
        public ReportDAVHandler(Engine engine) : base(engine) { }

        /// <summary>
        /// Processes the WebDAV request.
        /// </summary>
        /// <param name="rt">WebDAV request.</param>
        /// <param name="rs">WebDAV response.</param>
        /// <param name="item">Hierarchy item to process request by.</param>
        public override void ProcessRequest(Request rt, IResponse rs, IHierarchyItem item)
        {
            // Runs before anything else, as in the other handlers, so the state that SetStatus,
            // msWriter and the request document work on is in place.
            base.ProcessRequest(rt, rs, item);

            // Checked before any body parsing, so a missing item is reported ahead of any problem
            // in the body.
            RequireExists(item);

            IVersionableItem versionableItem = item as IVersionableItem;

            InitializeRequestDocumentAndMngr(out versionTreeRequest, out mgr);
            // Binds "i" to the same namespace that the progress values are written in, further
            // down.
            mgr.AddNamespace("i", "galsaza");

            // A relative path evaluated on the document node matches only a root element named
            // upload-progress. This test comes before the version checks, so a versioned item
            // still answers progress requests.
            XmlNode uploadProgressNode = versionTreeRequest.SelectSingleNode("i:upload-progress", mgr);
            if (uploadProgressNode != null)
            {
                HandleUploadProgress(item);
                return;
            }

            // A versioned item reports on its own history.
            if (versionableItem != null && versionableItem.VersionHistory != null)
            {
                GenerateReportResponse(versionableItem.VersionHistory);
                return;
            }

            // A version has no history of its own and is reported through the history of the item
            // it belongs to.
            if (item is IVersion)
            {
                GenerateReportResponse((item as IVersion).VersionableItem.VersionHistory);
                return;
            }

            // Unversioned items that are not versions either end here.
            throw new DavException(409, "Conflict");
        }

        /// <summary>
        /// Writes the upload progress report for the item.
        /// </summary>
        private void HandleUploadProgress(IHierarchyItem item)
        {
            IUploadProgress uploadProgress = item as IUploadProgress;
            // Items that cannot list their uploads get 501, and no multistatus body is started.
            if (uploadProgress == null)
            {
                SetStatus(501, "Not implemented");
                return;
            }

            // One multistatus wraps all uploads; each upload gets a response holding a single 200
            // propstat.
            StartMultiStatusResponse();

            IHierarchyItem uploadItem;
            DateTimeFormatInfo dateFormat;
            foreach (IResumableUpload upload in uploadProgress.UploadProgress)
            {
                uploadItem = upload as IHierarchyItem;
                // The href is written from the hierarchy-item view, so an upload without one sets
                // 501 and stops writing further responses.
                if (uploadItem == null)
                {
                    SetStatus(501, "Not implemented");
                    return;
                }

                // Uses en-US with user overrides turned off (false), so the RFC 1123 pattern
                // yields English day and month names whatever the server culture is.
                dateFormat = new CultureInfo("en-US", false).DateTimeFormat;

                msWriter.WriteStartElement("response", nsDav);
                WriteItemHref(uploadItem);
                msWriter.WriteStartElement("propstat", nsDav);
                msWriter.WriteElementString("status", nsDav, "HTTP/1.1 200 OK");
                msWriter.WriteStartElement("prop", nsDav);
                msWriter.WriteElementString("bytes-uploaded", "galsaza", upload.BytesUploaded.ToString());
                msWriter.WriteElementString("last-chunk-saved", "galsaza", upload.LastChunkSaved.ToString(dateFormat.RFC1123Pattern, dateFormat));
                msWriter.WriteElementString("total-content-length", "galsaza", upload.TotalContentLength.ToString());
                msWriter.WriteEndElement();
                msWriter.WriteEndElement();
                msWriter.WriteEndElement();
            }

            EndMultiStatusResponse();
        }

        /// <summary>
        /// Writes the version tree report for the version history.
        /// </summary>
        private void GenerateReportResponse(IHistory history)
        {
            // The version-tree report needs a body, a version-tree root element and a prop child
            // under it; if any is missing the request is answered with 501.
            if (!NotNullRequestBody())
            {
                throw new DavException(501, "Not Implemented");
            }

            XmlNode versionTreeNode = versionTreeRequest.SelectSingleNode("/d:version-tree", mgr);
            if (versionTreeNode == null)
            {
                throw new DavException(501, "Not Implemented");
            }

            XmlNode versionPropNode = versionTreeRequest.SelectSingleNode("/d:version-tree/d:prop", mgr);
            if (versionPropNode == null)
            {
                throw new DavException(501, "Not Implemented");
            }

            StartMultiStatusResponse();

            // Writes one response for each version, in the order VersionSet returns them.
            IVersion[] versions = history.VersionSet;
            foreach (IVersion version in versions)
            {
                WriteElementReport(version, versionPropNode);
            }

            EndMultiStatusResponse();
        }

        /// <summary>
        /// Writes the requested properties of a single version.
        /// </summary>
        private void WriteElementReport(IDeltaVItem item, XmlNode versionPropNode)
        {
            // Arrives typed as IDeltaVItem and is cast for the writers that need an IVersion.
            IVersion version = item as IVersion;

            msWriter.WriteStartElement("response", nsDav);
            WriteItemHref(version);
            msWriter.WriteStartElement("propstat", nsDav);
            msWriter.WriteElementString("status", nsDav, "HTTP/1.1 200 OK");
            msWriter.WriteStartElement("prop", nsDav);

            // Collects requested properties that no built-in writer produced; GetProperties fills
            // them in from the item's storage further down.
            List<Property> customProps = new List<Property>();
            bool written;
            foreach (XmlNode propNode in versionPropNode.ChildNodes)
            {
                // Only names in the DAV namespace are tried against the built-in writers; any
                // other namespace goes straight to customProps.
                if (propNode.NamespaceURI == nsDav)
                {
                    written = false;
                    // Lowercased so that, for example, "GetLastModified" still matches
                    // "getlastmodified"; NotFoundProp receives the original spelling.
                    switch (propNode.LocalName.ToLower())
                    {
                        case "creationdate":
                            written = WriteCreated(item);
                            break;
                        case "getlastmodified":
                            written = WriteModified(item);
                            break;
                        case "getcontentlength":
                            written = WriteContentLength(item);
                            break;
                        case "getcontenttype":
                            written = WriteContentType(item);
                            break;
                        case "creator-displayname":
                            written = WriteCreatorDisplayname(item);
                            break;
                        case "comment":
                            written = WriteComment(item);
                            break;
                        case "predecessor-set":
                            written = WritePredecessorSet((IHierarchyItem)item);
                            break;
                        case "successor-set":
                            // These last three writers count as written whatever they output, so
                            // they never fall back to storage.
                            written = true;
                            WriteSuccessorSet(version);
                            break;
                        case "checkout-set":
                            written = true;
                            WriteCheckoutSet(version);
                            break;
                        case "version-name":
                            written = true;
                            WriteVersionName(version);
                            break;
                    }

                    // A DAV name that is unknown, or whose writer returned false, is looked up
                    // like a custom property.
                    if (!written)
                    {
                        customProps.Add(NotFoundProp(propNode.NamespaceURI, propNode.LocalName));
                    }
                }
                else
                {
                    customProps.Add(NotFoundProp(propNode.NamespaceURI, propNode.LocalName));
                }
            }

            bool hasNotFound = false;
            Property[] props = customProps.ToArray();
            // Passed by ref, so props is read after the call. A failed result sets the status, but
            // writing goes on.
            WebDAVResponse propsResponse = item.GetProperties(ref props);
            if (!propsResponse.IsSuccess)
            {
                SetStatus(propsResponse.Code, propsResponse.Description);
            }

            // Values come out as element text inside the open 200 prop; a null value marks the
            // property as not found.
            foreach (Property prop in props)
            {
                if (prop.Value != null)
                {
                    msWriter.WriteElementString(prop.Name, prop.Namespace, prop.Value);
                }
                else
                {
                    hasNotFound = true;
                }
            }

            // Closes the 200 prop and propstat before any 404 block is opened.
            msWriter.WriteEndElement();
            msWriter.WriteEndElement();

            // Example: a request for creationdate and x:foo, where foo has no value, gives a 200
            // propstat with creationdate and a 404 propstat with an empty foo element.
            if (hasNotFound)
            {
                msWriter.WriteStartElement("propstat", nsDav);
                msWriter.WriteElementString("status", nsDav, "HTTP/1.1 404 Not Found");
                msWriter.WriteStartElement("prop", nsDav);
                foreach (Property prop in props)
                {
                    if (prop.Value == null)
                    {
                        msWriter.WriteElementString(prop.Name, prop.Namespace, string.Empty);
                    }
                }
                msWriter.WriteEndElement();
                msWriter.WriteEndElement();
            }

            // Closes the response element opened at the start of this method.
            msWriter.WriteEndElement();
        }
    }
}
