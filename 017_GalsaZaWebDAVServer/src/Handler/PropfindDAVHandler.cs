/*
 * Answers a WebDAV PROPFIND request by writing a multistatus XML body that describes the target
 * item and, depending on the Depth header, its direct children or its whole subtree.
 * ProcessRequest checks Depth and that the item exists, then GeneratePropfindResponse reads the
 * optional request body. The body selects one of three modes: all properties, property names only,
 * or an explicit property list read from propRequest through mgr. WriteElement writes one response
 * element per item and passes each requested DAV property to a Write* helper, which returns false
 * when the item cannot supply it. Those properties, and any outside the DAV namespace, are then
 * looked up in the item's own store, and any still without a value go into a separate 404
 * propstat. All output goes through the shared msWriter between StartMultiStatusResponse and
 * EndMultiStatusResponse.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using GalsaZa;
using GalsaZa.WebDAV.Server.Locking;
using GalsaZa.WebDAV.Server.ResumableUpload;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server.Handler
{
    /// <summary>
    /// <code>PROPFIND</code> DAV method handler.
    /// </summary>
    /// <include file='docs.xml' path='docs/class[@name="PropfindDAVHandler"]/*' />
    internal class PropfindDAVHandler : BaseDAVHandler
    {
        /// <summary>
        /// Holds PROPFIND request XML.
        /// </summary>
        private XmlDocument propRequest;

        /// <summary>
        /// Holds PROPFIND request document manager.
        /// </summary>
        private XmlNamespaceManager mgr;

        /// <summary>
        /// Is value telling whether we DAV item should load all properties.
        /// </summary>
        private bool allprop = false;

        /// <summary>
        /// Is value telling whether we DAV item should return only property names.
        /// </summary>
        private bool propname = false;

        /// <summary>
        /// Create WebDAV Request handler.
        /// </summary>
        /// <param name="engine">Engine that owns this handler.</param>
        public PropfindDAVHandler(Engine engine)
            : base(engine)
        {
        }

        /// <summary>
        /// Process the request.
        /// </summary>
        /// <param name="rt">Request.</param>
        /// <param name="rs">Response.</param>
        /// <param name="item">Item for which to process request.</param>
        public override void ProcessRequest(Request rt, IResponse rs, IHierarchyItem item)
        {
            // The base handler receives the request, response and item before Depth is read or any
            // output is written.
            base.ProcessRequest(rt, rs, item);

            // Accepts a missing Depth, "0", "1" and "infinity" in any casing. Anything else, such
            // as "2", is rejected with 400 before the item is checked for existence.
            if ((Depth != "0") && (Depth != "1") && (Depth != null) && (Depth.ToLower() != "infinity"))
            {
                throw new DavException((int)HttpStatusCode.BadRequest, "Bad Request");
            }

            // Existence is checked only after Depth passes, so a bad Depth on a missing item
            // yields 400 rather than whatever RequireExists reports.
            RequireExists(item);

            GeneratePropfindResponse(item);
        }

        /// <summary>
        /// Generates PROPFIND response.
        /// </summary>
        /// <param name="item">Item to genrate response for</param>
        public void GeneratePropfindResponse(IHierarchyItem item)
        {
            // With a body, allprop wins when both allprop and propname are present, because
            // propname is tested only in the else branch. A body with neither leaves both flags
            // false and selects the explicit-list mode in WriteElement.
            if (NotNullRequestBody())
            {
                // Fills propRequest and mgr, which WriteElement reuses for every item to read the
                // requested prop list. The d prefix used in the XPath queries must be bound by
                // this manager.
                InitializeRequestDocumentAndMngr(out propRequest, out mgr);
                if (propRequest.SelectSingleNode("/d:propfind/d:allprop",  mgr) != null)
                {
                    allprop = true;
                }
                else if (propRequest.SelectSingleNode("/d:propfind/d:propname", mgr) != null)
                {
                    propname = true;
                }

            }
            else
            {
                // An empty body is treated as allprop, so propRequest is not parsed on this path
                // and the explicit-list branch of WriteElement is not reached.
                allprop = true;
            }

            // Every response element written below must fall between this call and
            // EndMultiStatusResponse, so nothing in between may return early.
            StartMultiStatusResponse();

            // A null Depth or any casing of infinity falls through to the recursive branch at the
            // bottom. For example, "Infinity" is neither "0" nor "1", so the whole subtree is
            // written.
            if (Depth == "0")
            {
                WriteElement(item);
            }
            else if (Depth == "1")
            {
                WriteElement(item);

                // Depth 1 writes the item and only its direct children; a target that is not a
                // folder yields a single response element.
                IFolder folder = item as IFolder;
                if (folder != null)
                {
                    foreach (IHierarchyItem ithitem in folder.Children)
                    {
                        // Lock-null children are left out of the listing.
                        if (ithitem is ILockNull)
                        {
                            continue;
                        }
                        WriteElement(ithitem);
                    }
                }
            }
            else
            {
                WriteElementRecursive(item);
            }

            EndMultiStatusResponse();
        }

        /// <summary>
        /// Recursive call for each item.
        /// </summary>
        /// <param name="item">Item to write.</param>
        private void WriteElementRecursive(IHierarchyItem item)
        {
            // The parent is written before its children, giving depth-first pre-order output. A
            // lock-null child is skipped together with anything below it, because recursion never
            // enters it.
            WriteElement(item);

            IFolder folder = item as IFolder;
            if (folder != null)
            {
                foreach (IHierarchyItem ithitem in folder.Children)
                {
                    if (ithitem is ILockNull)
                    {
                        continue;
                    }
                    WriteElementRecursive(ithitem);
                }
            }
        }

        /// <summary>
        /// Writes an item to the request.
        /// </summary>
        /// <param name="item">Item to write.</param>
        private void WriteElement(IHierarchyItem item)
        {
            // Each item gets one response element holding an href and a first propstat. Its status
            // is fixed at 200 before any property is looked up, so only properties actually
            // written go inside it.
            msWriter.WriteStartElement("response", nsDav);
            WriteItemHref(item);
            msWriter.WriteStartElement("propstat", nsDav);
            msWriter.WriteElementString("status", nsDav, "HTTP/1.1 200 OK");
            msWriter.WriteStartElement("prop", nsDav);

            // At this point response, propstat and prop are open. Each branch must close prop and
            // propstat itself, leaving response to the final WriteEndElement.
            if (allprop)
            {
                // A version reports only its version name and creation date among the built-in
                // properties. Other items get content length and type, display name, resource
                // type, last modified and supported lock, plus creation date.
                IVersion version = item as IVersion;
                if (version == null)
                {
                    WriteContentLength(item);
                    WriteContentType(item);
                    WriteDisplayName(item);
                    WriteResourceType(item);
                    WriteModified(item);
                    WriteSupportedLock(item);
                }
                else
                {
                    WriteVersionName(version);
                }

                WriteCreated(item);

                Property[] customProps = null;
                // The item fills customProps from its own property store. A failed lookup sets the
                // overall response status, but writing continues with whatever was returned.
                WebDAVResponse customPropsResponse = item.GetProperties(ref customProps);
                if (!customPropsResponse.IsSuccess)
                {
                    SetStatus(customPropsResponse.Code, customPropsResponse.Description);
                }

                // Each custom value is wrapped in CDATA, so markup inside a value reaches the
                // client as text rather than as nested XML.
                if (customProps != null)
                {
                    foreach (Property customProp in customProps)
                    {
                        // starting an element
                        msWriter.WriteStartElement(customProp.Name, customProp.Namespace);
                        // writing the CData
                        msWriter.WriteCData(customProp.Value);
                        // closing the element
                        msWriter.WriteEndElement();
                    }
                }

                // Closes prop and then propstat.
                msWriter.WriteEndElement();
                msWriter.WriteEndElement();
            }
            else if (propname)
            {
                // WritePropertyNames closes prop and propstat itself.
                WritePropertyNames(item);
            }
            else
            {
                // In explicit-list mode each child of d:prop in the request is one requested
                // property. For example, a body listing d:displayname and x:color gives two
                // children.
                XmlNode props = propRequest.SelectSingleNode("/d:propfind/d:prop", mgr);

                // Collects the properties the built-in writers could not supply, so they can be
                // handed to the item's own store afterwards.
                List<Property> customProps = new List<Property>();
                foreach (XmlNode prop in props.ChildNodes)
                {
                    // Only DAV-namespace names are matched against the live-property writers; a
                    // property in any other namespace goes straight to customProps.
                    if (prop.NamespaceURI == nsDav)
                    {
                        // Stays false for DAV names with no matching case below, so unknown DAV
                        // properties are also passed to the item's store.
                        bool result = false;
                        switch (prop.LocalName)
                        {
                            case "creationdate":
                                result = WriteCreated(item);
                                break;
                            case "displayname":
                                result = WriteDisplayName(item);
                                break;
                            case "getcontentlength":
                                result = WriteContentLength(item);
                                break;
                            case "getcontenttype":
                                result = WriteContentType(item);
                                break;
                            case "getlastmodified":
                                result = WriteModified(item);
                                break;
                            case "resourcetype":
                                result = WriteResourceType(item);
                                break;
                            case "supportedlock":
                                result = WriteSupportedLock(item);
                                break;
                            case "lockdiscovery":
                                result = WriteLockDiscovery(item);
                                break;
                            case "checked-in":
                                result = WriteCheckedIn(item);
                                break;
                            case "checked-out":
                                result = WriteCheckedOut(item);
                                break;
                            case "successor-set":
                                result = WriteSuccessorSet(item);
                                break;
                            case "predecessor-set":
                                result = WritePredecessorSet(item);
                                break;
                            case "checkout-set":
                                result = WriteCheckoutSet(item);
                                break;
                            case "creator-displayname":
                                result = WriteCreatorDisplayname(item);
                                break;
                            case "comment":
                                result = WriteComment(item);
                                break;
                            case "auto-version":
                                result = WriteAutoVersion(item);
                                break;
                            case "supported-report-set":
                                result = WriteSupportedReportSet(item);
                                break;
                            case "supported-method-set":
                                result = WriteSupportedMethodSet(item);
                                break;
                            case "supported-live-property-set":
                                result = WriteSupportedLivePropertySet(item);
                                break;
                            case "version-set":
                                result = WriteVersionSet(item);
                                break;
                            case "root-version":
                                result = WriteRootVersion(item);
                                break;
                            case "version-history":
                                result = WriteVersionHistory(item);
                                break;
                            case "version-name":
                                result = WriteVersionName(item);
                                break;

                        }
                        // False means nothing was written, so the name is queued for lookup in the
                        // item's store. For example, checked-in requested on a checked-out item is
                        // queued here.
                        if (!result)
                        {
                            // NotFoundProp builds the placeholder from the requested namespace and
                            // local name.
                            customProps.Add(NotFoundProp(prop.NamespaceURI, prop.LocalName));
                        }
                    }
                    else
                    {
                        customProps.Add(NotFoundProp(prop.NamespaceURI, prop.LocalName));
                    }
                }

                bool isCustomPropsNotFound = false;
                Property[] customPropsArray = null;

                // The item's store is queried only when at least one name is left over, so a
                // request naming only supplied live properties skips the call.
                if (customProps.Count > 0)
                {
                    customPropsArray = customProps.ToArray();
                    // The array is passed by reference so the item can fill in values. Any entry
                    // whose Value is still null afterwards counts as not found.
                    WebDAVResponse propsResultResponse = item.GetProperties(ref customPropsArray);
                    if (!propsResultResponse.IsSuccess)
                    {
                        SetStatus(propsResultResponse.Code, propsResultResponse.Description);
                    }
                    foreach (var customProp in customPropsArray)
                    {
                        // Found values go into the 200 propstat as plain text elements, unlike the
                        // CDATA used in all-properties mode.
                        if (customProp.Value != null)
                        {
                            msWriter.WriteElementString(customProp.Name, customProp.Namespace, customProp.Value);
                        }
                        else
                        {
                            isCustomPropsNotFound = true;
                        }

                    }
                }

                // Closes the 200 prop and propstat before a possible second propstat, because the
                // two propstat elements must be siblings inside response.
                msWriter.WriteEndElement();
                msWriter.WriteEndElement();

                // Adds a second propstat with status 404 that lists each unresolved name as an
                // empty element. For example, a request for x:color and x:size where only color
                // has a value puts color under 200 and size under 404.
                if (isCustomPropsNotFound)
                {
                    msWriter.WriteStartElement("propstat", nsDav);
                    msWriter.WriteElementString("status", nsDav, "HTTP/1.1 404 Not Found");
                    msWriter.WriteStartElement("prop", nsDav);
                    // customPropsArray is non-null here, because isCustomPropsNotFound can only be
                    // set inside the block that assigns it.
                    foreach (Property prop in customPropsArray)
                    {
                        if (prop.Value == null)
                        {
                            msWriter.WriteElementString(prop.Name, prop.Namespace, string.Empty);
                        }
                    }
                    msWriter.WriteEndElement();
                    msWriter.WriteEndElement();
                }
            }
            // Closes the response element opened at the start of this method, in every mode.
            msWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes property name for all properties to return.
        /// </summary>
        private void WritePropertyNames(IHierarchyItem item)
        {
            // Folders do not list content length or type; every other item does.
            if (!(item is IFolder))
            {
                msWriter.WriteElementString("getcontentlength", nsDav, string.Empty);
                msWriter.WriteElementString("getcontenttype", nsDav, string.Empty);
            }

            if (item is IDeltaVItem)
            {
                msWriter.WriteElementString("comment", nsDav, string.Empty);
                msWriter.WriteElementString("creator-displayname", nsDav, string.Empty);
            }

            // Version-control names are listed only when the item has a version history.
            // Checked-out items list checked-out and predecessor-set, and checked-in items list
            // checked-in.
            IVersionableItem versionableItem = item as IVersionableItem;
            if (versionableItem != null && versionableItem.VersionHistory != null)
            {
                msWriter.WriteElementString("auto-version", nsDav, string.Empty);
                if (versionableItem.CheckedOut)
                {
                    msWriter.WriteElementString("checked-out", nsDav, string.Empty);
                    msWriter.WriteElementString("predecessor-set", nsDav, string.Empty);
                }
                else
                {
                    msWriter.WriteElementString("checked-in", nsDav, string.Empty);
                }
            }
            // These names are listed for every item regardless of type, each as an empty element.
            msWriter.WriteElementString("displayname", nsDav, string.Empty);
            msWriter.WriteElementString("resourcetype", nsDav, string.Empty);
            msWriter.WriteElementString("creationdate", nsDav, string.Empty);
            msWriter.WriteElementString("getlastmodified", nsDav, string.Empty);
            msWriter.WriteElementString("supportedlock", nsDav, string.Empty);
            msWriter.WriteElementString("lockdiscovery", nsDav, string.Empty);
            msWriter.WriteElementString("supported-live-property-set", nsDav, string.Empty);
            msWriter.WriteElementString("supported-method-set", nsDav, string.Empty);
            msWriter.WriteElementString("supported-report-set", nsDav, string.Empty);

            Property[] props = null;
            // The item adds the names of its own stored properties. A failure sets the response
            // status, but the built-in names already written remain.
            WebDAVResponse response = item.GetPropertyNames(ref props);
            if (!response.IsSuccess)
            {
                SetStatus(response.Code, response.Description);
            }

            if (props != null)
            {
                foreach (Property prop in props)
                {
                    msWriter.WriteElementString(prop.Name, prop.Namespace, string.Empty);
                }
            }
            // Closes the prop and propstat opened in WriteElement, matching the other two modes.
            msWriter.WriteEndElement();
            msWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the "resourcetype" element to response.
        /// </summary>
        /// <remarks>
        /// This method will do nothing if item does not implement any resource type indicator.
        /// </remarks>
        private bool WriteResourceType(IHierarchyItem item)
        {
            // An item that is not a resource, folder or history returns false, so a requested
            // resourcetype moves on to the store lookup. A plain resource gets an empty
            // resourcetype element.
            if ((!(item is IResource)) && (!(item is IFolder)) && (!(item is IHistory)))
            {
                return false;
            }

            msWriter.WriteStartElement("resourcetype", nsDav);
            // A folder gets a collection child and a history gets a version-history child; an item
            // implementing both gets both.
            if (item is IFolder)
            {
                msWriter.WriteElementString("collection", nsDav, string.Empty);
            }

            if (item is IHistory)
            {
                msWriter.WriteElementString("version-history", nsDav, string.Empty);
            }

            msWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Writes the "displayname" element to response.
        /// </summary>
        /// <remarks>
        /// This method will do nothing if item does not implement IHierarchyItem.
        /// </remarks>
        private bool WriteDisplayName(IHierarchyItem item)
        {
            // Only a null name counts as not supplied; an empty string is still written.
            string displayname = item.Name;
            if (displayname == null)
            {
                return false;
            }

            msWriter.WriteElementString("displayname", nsDav, displayname);

            return true;
        }

        /// <summary>
        /// Writes the "supportedlock" element to response.
        /// </summary>
        private bool WriteSupportedLock(IHierarchyItem item)
        {
            // Only lockable items report this property, and each of them advertises both exclusive
            // and shared write locks.
            if (!(item is ILock))
            {
                return false;
            }

            msWriter.WriteStartElement("supportedlock", nsDav);

            // First entry: exclusive write lock.
            msWriter.WriteStartElement("lockentry", nsDav);
            msWriter.WriteStartElement("lockscope", nsDav);
            msWriter.WriteElementString("exclusive", nsDav, string.Empty);
            msWriter.WriteEndElement();

            msWriter.WriteStartElement("locktype", nsDav);
            msWriter.WriteElementString("write", nsDav, string.Empty);
            msWriter.WriteEndElement();

            msWriter.WriteEndElement();

            // Second entry: shared write lock.
            msWriter.WriteStartElement("lockentry", nsDav);
            msWriter.WriteStartElement("lockscope", nsDav);
            msWriter.WriteElementString("shared", nsDav, string.Empty);
            msWriter.WriteEndElement();

            msWriter.WriteStartElement("locktype", nsDav);
            msWriter.WriteElementString("write", nsDav, string.Empty);
            msWriter.WriteEndElement();

            msWriter.WriteEndElement();

            msWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Returns true if item has "lockdiscovery" element.
        /// </summary>
        private bool WriteLockDiscovery(IHierarchyItem item)
        {
            // Items that cannot be locked return false. A lockable item with no active locks still
            // gets an empty lockdiscovery element.
            ILock lockItem = item as ILock;
            if (lockItem == null)
            {
                return false;
            }

            msWriter.WriteStartElement("lockdiscovery", nsDav);

            foreach(LockInfo info in lockItem.ActiveLocks)
            {
                // Writes one entry per active lock directly to msWriter.
                WriteLockInfo(msWriter, info);
            }

            msWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Returns true if item has "checked-in" element.
        /// </summary>
        private bool WriteCheckedIn(IHierarchyItem item)
        {
            // Without a version history the item is not under version control, so the property is
            // reported as not supplied.
            IVersionableItem versionableItem = item as IVersionableItem;
            if (versionableItem == null || versionableItem.VersionHistory == null)
            {
                return false;
            }

            // Checked-in and checked-out exclude each other: for an item with a history, exactly
            // one of the two writers returns true. Both point at the history's current version.
            if (!versionableItem.CheckedOut)
            {
                msWriter.WriteStartElement("checked-in", nsDav);
                WriteItemHref(versionableItem.VersionHistory.CurrentVersion);
                msWriter.WriteEndElement();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if item has "checked-out" element.
        /// </summary>
        private bool WriteCheckedOut(IHierarchyItem item)
        {
            IVersionableItem versionableItem = item as IVersionableItem;
            if (versionableItem == null || versionableItem.VersionHistory == null)
            {
                return false;
            }

            // As in WriteCheckedIn, the href written is the version history's current version.
            if (versionableItem.CheckedOut)
            {
                msWriter.WriteStartElement("checked-out", nsDav);
                WriteItemHref(versionableItem.VersionHistory.CurrentVersion);
                msWriter.WriteEndElement();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if item has "auto-version" element.
        /// </summary>
        private bool WriteAutoVersion(IHierarchyItem item)
        {
            // Unlike checked-in, this property needs only the interface, not a version history.
            IVersionableItem versionableItem = item as IVersionableItem;
            if (versionableItem == null)
            {
                return false;
            }
            
            AutoVersion autoVersion = versionableItem.AutoVersion;
            msWriter.WriteStartElement("auto-version", nsDav);

            // None yields an empty auto-version element. Each of the other four values maps to one
            // child element; for example, CheckOut writes a checkout child.
            if (autoVersion != DeltaV.AutoVersion.None)
            {
                string element = String.Empty;
                switch (autoVersion)
                {
                    case DeltaV.AutoVersion.CheckOutCheckIn:
                        element = "checkout-checkin";
                        break;
                    case DeltaV.AutoVersion.CheckOutUnlockedCheckIn:
                        element = "checkout-unlocked-checkin";
                        break;
                    case DeltaV.AutoVersion.CheckOut:
                        element = "checkout";
                        break;
                    case DeltaV.AutoVersion.LockedCheckOut:
                        element = "locked-checkout";
                        break;
                }
                msWriter.WriteElementString(element, nsDav, String.Empty);
            }

            msWriter.WriteEndElement();

            return true;
        }


        /// <summary>
        /// Returns true if item has "supported-report-set" element.
        /// </summary>
        private bool WriteSupportedReportSet(IHierarchyItem item)
        {
            // Returns false for items that are not versionable, a version or a history. The only
            // report listed is version-tree.
            if ((!(item is IVersionableItem)) && !(item is IVersion) && !(item is IHistory))
            {
                return false;
            }

            msWriter.WriteStartElement("supported-report-set", nsDav);
            msWriter.WriteStartElement("supported-report", nsDav);
            msWriter.WriteStartElement("report", nsDav);
            msWriter.WriteElementString("version-tree", nsDav, string.Empty);
            // For items that track upload progress, upload-progress is added in the galsaza
            // namespace inside the same report element.
            if (item is IUploadProgress)
            {
                msWriter.WriteElementString("upload-progress", "galsaza", string.Empty);
            }
            msWriter.WriteEndElement();
            msWriter.WriteEndElement();
            msWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Returns true if item has "supported-method-set" element.
        /// </summary>
        private bool WriteSupportedMethodSet(IHierarchyItem item)
        {
            // Always returns true, so this property is never reported as not found. Histories drop
            // PROPPATCH and GET. Histories and versions get REPORT and DELETE in place of DELETE,
            // MOVE, COPY and MKCOL, and folders never get PUT.
            msWriter.WriteStartElement("supported-method-set", nsDav);

            WriteSupportedMethod("OPTIONS");
            WriteSupportedMethod("HEAD");
            WriteSupportedMethod("PROPFIND");
            if (!(item is IHistory))
            {
                WriteSupportedMethod("PROPPATCH");
                WriteSupportedMethod("GET");
            }

            if (item is ILock)
            {
                WriteSupportedMethod("LOCK");
                WriteSupportedMethod("UNLOCK");
            }

            if ((item is IHistory) || (item is IVersion))
            {
                WriteSupportedMethod("REPORT");
                WriteSupportedMethod("DELETE");
            }
            else
            {
                WriteSupportedMethod("DELETE");
                WriteSupportedMethod("MOVE");
                WriteSupportedMethod("COPY");
                WriteSupportedMethod("MKCOL");
                if (!(item is IFolder))
                {
                    WriteSupportedMethod("PUT");
                }
            }

            if (item is IVersionableItem)
            {
                // Version-controlled items add the versioning methods on top of the list chosen
                // above.
                WriteSupportedMethod("VERSION-CONTROL");
                WriteSupportedMethod("REPORT");
                WriteSupportedMethod("CHECKIN");
                WriteSupportedMethod("CHECKOUT");
                WriteSupportedMethod("UNCHECKOUT");
                WriteSupportedMethod("UPDATE");
            }

            msWriter.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Writes supported method xml for the given method.
        /// </summary>
        /// <param name="methodName">Method name.</param>
        private void WriteSupportedMethod(string methodName)
        {
            msWriter.WriteStartElement("supported-method", nsDav);
            // The method name goes in a name attribute, for example a supported-method element
            // with name PUT.
            msWriter.WriteStartAttribute("name");
            msWriter.WriteValue(methodName);
            msWriter.WriteEndAttribute();
            msWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns true if item has "supported-live-property-set" element.
        /// </summary>
        private bool WriteSupportedLivePropertySet(IHierarchyItem item)
        {
            // Always returns true. Histories skip the common basic properties and get version-set
            // and root-version. Versions get the predecessor, successor, version-name,
            // checkout-set and version-history group. All other items get getlastmodified,
            // supportedlock and lockdiscovery.
            msWriter.WriteStartElement("supported-live-property-set", nsDav);

            if (!(item is IHistory))
            {
                WriteSupportedLiveProperty("creationdate");
                WriteSupportedLiveProperty("displayname");
                WriteSupportedLiveProperty("resourcetype");
                WriteSupportedLiveProperty("supported-live-property-set");
                WriteSupportedLiveProperty("supported-method-set");
                WriteSupportedLiveProperty("supported-report-set");
            }

            if (!(item is IFolder) && !(item is IHistory))
            {
                WriteSupportedLiveProperty("getcontentlength");
                WriteSupportedLiveProperty("getcontenttype");
            }

            if (item is IDeltaVItem)
            {
                WriteSupportedLiveProperty("comment");
                WriteSupportedLiveProperty("creator-displayname");
            }

            if (item is IHistory)
            {
                WriteSupportedLiveProperty("version-set");
                WriteSupportedLiveProperty("root-version");
            }
            else if (item is IVersion)
            {
                WriteSupportedLiveProperty("predecessor-set");
                WriteSupportedLiveProperty("successor-set");
                WriteSupportedLiveProperty("version-name");
                WriteSupportedLiveProperty("checkout-set");
                WriteSupportedLiveProperty("version-history");
            }
            else
            {
                WriteSupportedLiveProperty("getlastmodified");
                WriteSupportedLiveProperty("supportedlock");
                WriteSupportedLiveProperty("lockdiscovery");
            }

            // These are added on top of the group chosen above, without checking whether a version
            // history exists.
            if (item is IVersionableItem)
            {
                WriteSupportedLiveProperty("auto-version");
                WriteSupportedLiveProperty("checked-in");
                WriteSupportedLiveProperty("checked-out");
                WriteSupportedLiveProperty("predecessor-set");
                WriteSupportedLiveProperty("version-history");
            }

            msWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Writes supported live property to response. Value in the tag will be an empty string.
        /// </summary>
        /// <param name="methodName">Property name.</param>
        private void WriteSupportedLiveProperty(string methodName)
        {
            // Each name is wrapped as supported-live-property, then prop, then an empty DAV
            // element; for example, getlastmodified becomes an empty DAV:getlastmodified inside
            // prop.
            msWriter.WriteStartElement("supported-live-property", nsDav);
            msWriter.WriteStartElement("prop", nsDav);
            msWriter.WriteElementString(methodName, nsDav, string.Empty);
            msWriter.WriteEndElement();
            msWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns true if item has "version-set" element.
        /// </summary>
        private bool WriteVersionSet(IHierarchyItem item)
        {
            IVersionableItem versionableItem = item as IVersionableItem;
            // A versionable item reports its own history's versions, and any other item must
            // itself be a history. A versionable item without a history returns false.
            IHistory history = versionableItem != null ? versionableItem.VersionHistory : item as IHistory;
            if (history == null)
            {
                return false;
            }
            msWriter.WriteStartElement("version-set", nsDav);

            IVersion[] versions = history.VersionSet;
            // Writes one href per version, in the order VersionSet returns them.
            foreach (IVersion version in versions)
            {
                WriteItemHref(version);
            }

            msWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Returns true if item has "root-version" element.
        /// </summary>
        private bool WriteRootVersion(IHierarchyItem item)
        {
            // Only a history has a root version; versions and versionable items return false here.
            IHistory history = item as IHistory;
            if (history == null)
            {
                return false;
            }

            msWriter.WriteStartElement("root-version", nsDav);
            WriteItemHref(history.RootVersion);
            msWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Returns true if item has "version-history" element.
        /// </summary>
        private bool WriteVersionHistory(IHierarchyItem item)
        {
            // A version is mapped to the versionable item it belongs to, and that item's history
            // is used.
            IVersionableItem versionableItem = item as IVersionableItem;
            IVersion version = item as IVersion;

            if (versionableItem == null && version == null)
            {
                return false;
            }

            if (version != null)
            {
                versionableItem = version.VersionableItem;
            }

            msWriter.WriteStartElement("version-history", nsDav);
            // An item without a history still gets an empty version-history element and counts as
            // supplied.
            if (versionableItem.VersionHistory != null)
            {
                WriteItemHref(versionableItem.VersionHistory);
            }
            msWriter.WriteEndElement();

            return true;
        }




    }
}
