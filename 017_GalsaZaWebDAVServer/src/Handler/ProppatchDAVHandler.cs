using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Web;

using GalsaZa.WebDAV.Server.Response;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Handler
{
    /// <summary>
    /// Class implementing PROPPATCH request of WebDAV protocol.
    /// </summary>
    internal class ProppatchDAVHandler : BaseDAVHandler
    {
        /// <summary>
        /// Gets submitted request in the form of XmlDocument.
        /// </summary>
        private XmlDocument propRequest;
        /// <summary>
        /// Namespace manager used to query the request document.
        /// </summary>
        private XmlNamespaceManager mgr;

        /// <summary>
        /// Initializes the handler.
        /// </summary>
        /// <param name="engine">Instance of class Engine.</param>
        public ProppatchDAVHandler(Engine engine)
            : base(engine)
        { }

        /// <summary>
        /// Processes the PROPPATCH request
        /// </summary>
        /// <param name="rt">WebDAV request.</param>
        /// <param name="rs">WebDAV response.</param>
        /// <param name="item">ISource item requested</param>
        public override void ProcessRequest(Request rt, IResponse rs, IHierarchyItem item)
        {
            // Runs the shared request setup first, so the request path, response and engine state
            // are ready before the item is checked or the body is parsed.
            base.ProcessRequest(rt, rs, item);

            // Stops here when the item does not exist, before the body is read or any check-out is
            // attempted.
            BaseDAVHandler.RequireExists(item);

            // Fills the request document and namespace manager that GetSetProps and GetDelProps
            // query, so this must run before ChangeProperties.
            InitializeRequestDocumentAndMngr(out propRequest, out mgr);

            List<Property> updatedLiveProps = new List<Property>();

            WebDAVResponse resp;

            IVersionableItem vItem = item as IVersionableItem;
            // With automatic version control turned on in the engine, every versionable item is
            // put under version control before its properties change, so the next check sees a
            // version history.
            if (vItem != null && engine.AutoPutUnderVersionControl)
            {
                vItem.PutUnderVersionControl(true);
            }

            // Apply auto-versioning to items under version control.
            if (vItem != null && vItem.VersionHistory != null)
            {
                // If Versionable Collections are supported, the DAV:auto-version property of r should be checked 
                //  to determine the value of the DAV:auto-update-set element.
                resp = AutoVersionLogic(item, vItem, ref updatedLiveProps);
            }
            else if (item is IResource || item is IFolder)
            {
                // Versionable Collections are not supported.

                resp = ChangeProperties(item, out updatedLiveProps);
            }
            else
            {
                // Item is neither a resource nor a folder.
                resp = new NotAllowedResponse();
            }

            // Only a successful multi-property result is written as a multistatus body; any other
            // result, including a failed check-in, becomes a plain status line.
            MultipropResponse multiResponse = resp as MultipropResponse;
            if (multiResponse != null && resp.IsSuccess)
            {
                StartMultiStatusResponse();

                // The live properties already changed are passed in so they are reported next to
                // the result for the dead properties.
                WriteChangePropsResponse(item, multiResponse, updatedLiveProps);

                EndMultiStatusResponse();
            }
            else
            {
                // A failure response carries no body, only the code and description.
                SetStatus(resp.Code, resp.Description);
            }
        }

        /// <summary>
        /// Handle DeltaV Auto-version logic.
        /// </summary>
        /// <param name="item">IHierarchyItem</param>
        /// <param name="verItem">IVersionableItem</param>
        /// <param name="updatedLiveProps">Updated live properties.</param>
        /// <returns>Machine readable not success response or success response (response status, and description).</returns>
        private WebDAVResponse AutoVersionLogic(IHierarchyItem item, IVersionableItem verItem, ref List<Property> updatedLiveProps)
        {
            WebDAVResponse response;
            // Captures whether the item was checked out before this request; later steps only
            // check in an item that this call checked out itself.
            bool checkedOut = verItem.CheckedOut;
            string versionURL;
            // Null when the item does not support locking, and in that case the lock-dependent
            // branches treat it as unlocked.
            ILock l = item as ILock;
            switch (verItem.AutoVersion)
            {
                case AutoVersion.CheckOutCheckIn:
                    // Automatically check out resource if we are updating a property.
                    if (!checkedOut)
                    {
                        response = verItem.CheckOut();
                        // When the check-out fails, no properties are changed and the check-out
                        // error is returned as it is.
                        if (!response.IsSuccess)
                        {
                            return response;
                        }

                        // Check out only, auto check-in is forcefully disabled when updating properties.
                        verItem.AutoCheckIn = false;
                    }

                    // The check-in below runs even when this update fails, so an automatic
                    // check-out is never left open.
                    response = ChangeProperties(item, out updatedLiveProps);

                    // Automatically check in if resource was checked out automatically.
                    if (!checkedOut)
                    {
                        // A check-in failure replaces the property result, so the client sees the
                        // check-in error even if the update succeeded.
                        WebDAVResponse checkInResponse = verItem.CheckIn(out versionURL);
                        if (!checkInResponse.IsSuccess)
                        {
                            return checkInResponse;
                        }
                    }
                    break;

                case AutoVersion.CheckOutUnlockedCheckIn:
                    // Automatically check out resource if we are updating a property.
                    if (!checkedOut)
                    {
                        response = verItem.CheckOut();
                        if (!response.IsSuccess)
                        {
                            return response;
                        }

                        // Auto check-in after the resource is unlocked.
                        verItem.AutoCheckIn = true;
                    }

                    response = ChangeProperties(item, out updatedLiveProps);

                    // Automatically check in if resource was automatically checked-out and is unlocked.
                    if (!checkedOut && (l == null || l.ActiveLocks.Length == 0))
                    {
                        WebDAVResponse checkInResponse = verItem.CheckIn(out versionURL);
                        if (!checkInResponse.IsSuccess)
                        {
                            return checkInResponse;
                        }
                    }
                    break;

                case AutoVersion.CheckOut:
                    // Automatically check out resource if we are updating a property.
                    if (!checkedOut)
                    {
                        response = verItem.CheckOut();
                        if (!response.IsSuccess)
                        {
                            return response;
                        }
                        verItem.AutoCheckIn = true;
                    }

                    // The item stays checked out after this update; AutoCheckIn is set only when
                    // this call did the check-out.
                    response = ChangeProperties(item, out updatedLiveProps);
                    break;

                case AutoVersion.LockedCheckOut:
                    // Automatically check out resource if it is locked and we are updating a property.
                    if (!checkedOut && (l != null && l.ActiveLocks.Length > 0))
                    {
                        response = verItem.CheckOut();
                        if (!response.IsSuccess)
                        {
                            return response;
                        }
                        verItem.AutoCheckIn = true;
                    }

                    // Reads the live state again, since a check-out above may just have changed
                    // it.
                    if (verItem.CheckedOut)
                    {
                        response = ChangeProperties(item, out updatedLiveProps);
                    }
                    else
                    {
                        response = new ConflictResponse();
                    }
                    break;

                case AutoVersion.NoAutoVersioning:
                default:
                    // No automatic versioning or unknown value, treat as default.
                    if (!checkedOut)
                    {
                        // Without auto-versioning, a checked-in item cannot have its properties
                        // changed, and the result is a conflict.
                        response = new ConflictResponse();
                    }
                    else
                    {
                        response = ChangeProperties(item, out updatedLiveProps);
                    }
                    break;
            }

            return response;
        }

        /// <summary>
        /// Helper function to update dead and live properties and check for read-only properties
        /// </summary>
        /// <param name="item">IHierarchyItem</param>
        /// <param name="updatedLiveProps">Updated live properties</param>
        /// <returns>Machine readable not success response or success response (response status, and description).</returns>
        private WebDAVResponse ChangeProperties(IHierarchyItem item, out List<Property> updatedLiveProps)
        {
            List<Property> setProps = GetSetProps();
            List<Property> delProps = GetDelProps();

            // A propertyupdate with no set and no remove entries is rejected as a bad request.
            if (setProps.Count == 0 && delProps.Count == 0)
            {
                throw new DavException(400, "Bad Request");
            }

            bool[] isReadOnlySet;
            bool[] isReadOnlyDel;
            bool hasLiveRoSet;
            bool hasLiveRoDel;

            // Check for read-only properties:
            CheckForReadOnlyProps(setProps, delProps, out isReadOnlySet, out isReadOnlyDel, out hasLiveRoSet, out hasLiveRoDel);

            updatedLiveProps = new List<Property>();
            WebDAVResponse response;

            // When any live property is read-only, nothing is changed, neither live nor dead.
            if (hasLiveRoSet || hasLiveRoDel)
            {
                // If property is RO: create and send appropriate error response
                response = CreateFailedResponse(setProps, delProps, isReadOnlySet, isReadOnlyDel);
            }
            else
            {
                // Update live non-RO properties first
                updatedLiveProps = UpdateLiveProperties(item, setProps);

                // Only live properties were sent, so there is nothing left for the item to store
                // and an empty success result is returned.
                if (setProps.Count == 0 && delProps.Count == 0)
                {
                    response = new MultipropResponse();
                }
                else
                {
                    response = item.UpdateProperties(setProps.ToArray(), delProps.ToArray());
                }
            }

            return response;
        }

        /// <summary>
        /// Get array of properties to set from the client's request.
        /// </summary>
        /// <returns>Array of properties to set.</returns>
        private List<Property> GetSetProps()
        {
            List<Property> setProps = new List<Property>();
            // Only direct children of prop are taken; the namespace manager must map the d prefix
            // for this query to match.
            XmlNodeList setNodes = propRequest.SelectNodes("/d:propertyupdate/d:set/d:prop/*", mgr);

            if (setNodes.Count > 0)
            {
                for (int i = 0; i < setNodes.Count; i++)
                {
                    // Getting property namespace and name from check request
                    Property prop = new Property();
                    prop.Name = setNodes[i].LocalName;
                    prop.Namespace = setNodes[i].NamespaceURI;
                    prop.Value = setNodes[i].InnerText;

                    // DAV:auto-version carries its value as a child element and not as text, so
                    // the value is taken from the child's local name.
                    if (setNodes[i].LocalName == "auto-version" && setNodes[i].NamespaceURI == nsDav)
                    {
                        // Looks up the first auto-version element in the document, even when more
                        // than one set block contains one.
                        XmlNode node = propRequest.SelectSingleNode("/d:propertyupdate/d:set/d:prop/d:auto-version/*", mgr);

                        if (node != null && node.NamespaceURI == nsDav)
                            prop.Value = node.LocalName;
                    }

                    setProps.Add(prop);
                }
            }

            return setProps;
        }

        /// <summary>
        /// Get list of properties to delete from the clients request.
        /// </summary>
        /// <returns>Array of properties to delete.</returns>
        private List<Property> GetDelProps()
        {
            List<Property> delProps = new List<Property>();
            XmlNodeList delNodes = propRequest.SelectNodes("/d:propertyupdate/d:remove/d:prop/*", mgr);

            if (delNodes.Count > 0)
            {
                for (int i = 0; i < delNodes.Count; i++)
                {
                    // Getting property namespace and name from check request
                    Property prop = new Property();
                    prop.Name = delNodes[i].LocalName;
                    prop.Namespace = delNodes[i].NamespaceURI;
                    // A removal has no value, so the value is set to empty rather than left null.
                    prop.Value = string.Empty;

                    delProps.Add(prop);
                }
            }

            return delProps;
        }


    } // PropatchDAVHandler

} // GalsaZa.WebDAV.Server.Handler
