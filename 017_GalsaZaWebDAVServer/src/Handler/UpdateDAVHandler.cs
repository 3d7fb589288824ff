/*
 * Handles an UPDATE request on a version-controlled item, which can switch the item to another
 * version, set properties, or both, reported in one multistatus body. ProcessRequest rejects items
 * that are not versionable, answers a checked-out item with a conflict and a
 * DAV:must-be-checked-in error, and requires a body containing a version href or a prop element.
 * ProcessRequest parses the body into requestDocument and mgr, and WriteUpdateResponse and
 * GetSetProps read it from there afterwards. The version update is written before the property
 * results within the same multistatus response.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server.Handler
{
	/// <summary>
	/// <code>UPDATE</code> DAV method handler.
	/// </summary>
	internal class UpdateDAVHandler : BaseDAVHandler
	{
		/// <summary>
		/// Set by ProcessRequest and read later by GetSetProps, so the body must be parsed before
		/// any property work.
		/// </summary>
		XmlDocument requestDocument;
        private XmlNamespaceManager mgr;
		
		/// <summary>
		/// Creates WebDAV Request handler.
		/// </summary>
		/// <param name="engine">Engine that owns this handler.</param>
		public UpdateDAVHandler(Engine engine) : base(engine)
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
            base.ProcessRequest(rt, rs, item);

            RequireExists(item);
            IVersionableItem verContrItem = item as IVersionableItem;
            if (verContrItem == null)
            {
                throw new DavException((int)HttpStatusCode.MethodNotAllowed, "Method Not Allowed");
            }
            // A checked-out item gets the conflict status with the must-be-checked-in
            // precondition, and no multistatus body is started.
            if (verContrItem.CheckedOut)
            {
                WebDAVResponse res = new ConflictResponse();
                WriteErrors(response, engine.FilterStreamOutput, "DAV:must-be-checked-in");
                SetStatus(res.Code, res.Description);
                return; 
            }
            // An empty body gets 400, because both the target version and the properties come from
            // it.
            if (!NotNullRequestBody())
            {
                throw new DavException((int)HttpStatusCode.BadRequest, "Bad Request");
            }
            InitializeRequestDocumentAndMngr(out requestDocument, out mgr);

            XmlNode versionHrefNode = requestDocument.SelectSingleNode("/d:update/d:version/d:href", mgr);
            XmlNode propsNode = requestDocument.SelectSingleNode("/d:update/d:prop", mgr);
            // Either element alone is enough; for example, a body with only d:prop skips the
            // version update.
            if (versionHrefNode == null && propsNode == null)
            {
                throw new DavException((int)HttpStatusCode.BadRequest, "Bad Request");
            }
            //fix IE fail
            response.AddHeader("Cache-Control", "no-cache");
            // The header is added before the multistatus body is started.
            StartMultiStatusResponse();
            if (versionHrefNode != null)
            {
                WriteUpdateResponse(versionHrefNode, verContrItem);
            }
            if (propsNode != null)
            {
                WritePropResponse(item);
            }
            EndMultiStatusResponse();
        }

        /// <summary>
        /// Writes response for UpdateProp.
        /// </summary>
        /// <param name="item">Item whose properties are updated.</param>
        private void WritePropResponse(IHierarchyItem item)
        {            
            // Every child of d:prop is treated as a property to set. Nothing is removed, so
            // removeProps stays empty.
            List<Property> setProps = GetSetProps();
            List<Property> removeProps = new List<Property>(0);
           
            bool[] isLiveRoLock, isLiveRoUnlock;
            bool isLiveAction, isCustomAction;


            // CheckForReadOnlyProps inspects the set list. When isLiveAction comes back true, no
            // update is made and CreateFailedResponse builds the result instead.
            CheckForReadOnlyProps(setProps, removeProps, out isLiveRoLock, out isLiveRoUnlock, out isLiveAction, out isCustomAction);

            WebDAVResponse response;
            List<Property> failedLiveProps = new List<Property>();
            if (isLiveAction)
            {
                response = CreateFailedResponse(setProps, removeProps, isLiveRoLock, isLiveRoUnlock);
            }
            else
            {
                // Live properties are applied first. The whole set list, live names included, is
                // then passed to the item with a null remove list.
                failedLiveProps = UpdateLiveProperties(item, setProps);
                response = item.UpdateProperties(setProps.ToArray(),null);
            }
            // Results are written only for a MultipropResponse; any other response type adds
            // nothing to the multistatus body.
            MultipropResponse multiprop = response as MultipropResponse;
            if (multiprop != null)
            {              
                WriteChangePropsResponse(item, multiprop, failedLiveProps);
            }

        }

        /// <summary>
        /// Returns set property list.
        /// </summary>
        private List<Property> GetSetProps()
        {
            // For example, a prop element containing x:color with text red yields one Property
            // with Name color, the x namespace URI and Value red. InnerText joins all text from
            // nested children.
            List<Property> setProps = new List<Property>();
            XmlNodeList propNodes = requestDocument.SelectNodes("/d:update/d:prop/*", mgr);
            if (propNodes.Count > 0)
            {
                for (int i = 0; i < propNodes.Count; i++)
                {
                    Property prop = new Property();
                    prop.Name = propNodes[i].LocalName;
                    prop.Namespace = propNodes[i].NamespaceURI;
                    prop.Value = propNodes[i].InnerText;
                    setProps.Add(prop);
                }
            }

            return setProps;
        }
                   
					
		/// <summary>
		/// Write response for for version-controlled resource.
		/// </summary>
		/// <param name="hrefNode">Version href node.</param>
		/// <param name="verContrItem">VersionControled item.</param>
		private void WriteUpdateResponse(XmlNode hrefNode, IVersionableItem verContrItem)
		{
			string href = hrefNode.InnerText;
			// The href from the body is resolved through GetItemByPath. If it names nothing, or an
			// item that is not a version, the result is 404 rather than an exception.
			IVersion version = GetItemByPath(href) as IVersion;
			WebDAVResponse updateResult;
			if (version == null)   
			{
                updateResult = new WebDAVResponse((int)HttpStatusCode.NotFound, "Not found");
			}
			else 
			{
				updateResult = verContrItem.UpdateToVersion(version);
			}
			// A multistatus result is flattened so each of its item responses is added to this
			// body. Any other result is reported as a single status under the request path.
			MultistatusResponse mr = updateResult as MultistatusResponse;
			if (mr != null)
			{				
				foreach (ItemResponse ir in mr.Responses)
				{					
					AddStatusResponse(ir);					
				}
				return;
			}
			AddStatusResponse(new ItemResponse(RequestPath, updateResult));
		}
    }
}
