/*
 * Common upload path for handlers that write resource content. ProcessFileUpload looks at what
 * already exists at the target and either creates a resource in the parent folder, converts a
 * lock-null item, runs autoversioning for an item under version control, or rewrites a plain
 * resource's content. Derived classes supply the content write through UpdateResourceData and
 * describe the target through IUploadItemInfo. In the create, convert and autoversioning paths,
 * the fileComplete flag from UpdateResourceData decides whether check-in or placing under version
 * control happens, so these wait until the whole file has arrived.
 */
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.ResumableUpload;
using GalsaZa.WebDAV.Server.Response;
using System.IO;

namespace GalsaZa.WebDAV.Server.Handler {
    /// <summary>
    /// Base class for PUT and MKCOL WebDAV request handlers.
    /// </summary>
    internal abstract class BaseUploadHandler : BaseDAVHandler
    {
        /// <summary>
        /// Inherited constructor.
        /// </summary>
        /// <param name="engine">Instance of GalsaZa.WebDAV.Server.Engine class.</param>
        public BaseUploadHandler(Engine engine) : base(engine)
        {
        }

        /// <summary>
        /// Updates content of a resource.
        /// </summary>
        /// <param name="resource">Resource to update.</param>
        /// <param name="inputStream">Stream with new content.</param>
        /// <param name="contentType">Content type of new content.</param>
        /// <param name="fileComplete">Whether the whole file has been uploaded.</param>
        /// <returns>WebDAVResponse</returns>
        protected abstract WebDAVResponse UpdateResourceData(IResource resource, Stream inputStream, string contentType, out bool fileComplete);

        /// <summary>
        /// Checks if lock condition without tokens.
        /// </summary>
        /// <param name="item">Item to check.</param>
        protected void CheckLockCondition(IHierarchyItem item) {
            // Rejects with 412 when the client sent lock tokens but the item has no active locks.
            // Items that do not support locking, a null item included, pass.
            ILock lockObj = item as ILock;
            if (lockObj != null && request.ClientLockTokens.Count > 0 &&
                lockObj.ActiveLocks.Length == 0)
                throw new DavException(412, "Precondition Failed");
        }

        /// <summary>
        /// Processes file upload.
        /// </summary>
        /// <param name="item">Hierarchy item to upload.</param>
        /// <returns>Response with result of operation.</returns>
        protected WebDAVResponse ProcessFileUpload(IHierarchyItem item, IUploadItemInfo itemInfo)
        {
            CheckLockCondition(item);

            WebDAVResponse response;

            // The order of tests matters. A lock-null item is converted before any versioning
            // test, and a versionable item is treated as versioned only when it has a version
            // history. Otherwise a resource is updated directly, and its fileComplete value is
            // ignored. Any other item gets NotAllowedResponse.
            if (item == null)
            {
                // nothing found at target - we should create new resource on that url
                response = CreateNewResource(itemInfo);
            }
            else if (item is ILockNull)
            {
                response = ConvertToResource((ILockNull)item, itemInfo);
            }
            else if (item is IVersionableItem && ((IVersionableItem)item).VersionHistory != null)
            {
                response = AutoVersionLogic((IVersionableItem)item, itemInfo.Stream, itemInfo.ContentType);
            }
            else if (item is IResource)
            {
                bool fileComplete;
                response = UpdateResourceData((IResource)item, itemInfo.Stream, itemInfo.ContentType, out fileComplete);
            }
            else
            {
                response = new NotAllowedResponse();
            }

            return response;
        }

        /// <summary>
        /// Puts resource under version control.
        /// </summary>
        /// <param name="verItem">Resource to put under version control.</param>
        protected void AutoPutUnderVersionControl(IVersionableItem verItem)
        {
            // Does nothing unless the engine's AutoPutUnderVersionControl setting is on.
            if (engine.AutoPutUnderVersionControl && verItem!=null)
            {
                verItem.PutUnderVersionControl(true);
            }
        }

        /// <summary>
        /// Provides logic for autoversioning.
        /// </summary>
        /// <param name="verItem">Versionable item to analyze.</param>
        /// <returns>Status of operation.</returns>
        protected WebDAVResponse AutoVersionLogic(IVersionableItem verItem, Stream inputStream, string contentType)
        {
            // Writes new content into a version-controlled resource according to its auto-version
            // mode. checkedOut records the state on entry, so only a checkout made in this call is
            // followed by a check-in or an AutoCheckIn flag. A non-resource gets
            // PreconditionFailedResponse.
            IResource resource = verItem as IResource;
            ILock lockObj = verItem as ILock;
            IResumableUpload resumableUpload = verItem as IResumableUpload;

            if (resource == null)
                return new PreconditionFailedResponse();

            WebDAVResponse response;
            bool checkedOut = verItem.CheckedOut;
            string newVersionUrl;
            bool fileComplete;
            bool needCheckIn = false;

            switch (verItem.AutoVersion)
            {
                // Checks out if needed, writes, and checks in within this call once the file is
                // complete, with AutoCheckIn set false. For resumable uploads,
                // CheckInOnFileComplete is set at checkout, and the check-in runs only if it is
                // still set when the file completes.
                case AutoVersion.CheckOutCheckIn:
                    if (!checkedOut)
                    {
                        response = verItem.CheckOut();
                        if (!response.IsSuccess) return response;
                        verItem.AutoCheckIn = false;
                        if (resumableUpload != null)
                        {
                            resumableUpload.CheckInOnFileComplete = true;
                        }
                    }
                    response = UpdateResourceData(resource, inputStream, contentType, out fileComplete);

                    if (!checkedOut)
                    {
                        if (fileComplete)
                        {
                            if (resumableUpload == null || resumableUpload.CheckInOnFileComplete)
                            {
                                WebDAVResponse checkInResponse = verItem.CheckIn(out newVersionUrl);
                                if (!checkInResponse.IsSuccess) return checkInResponse;
                            }
                        }
                    }

                    break;
                // Same flow, but AutoCheckIn is set true and the check-in runs only while the item
                // has no active locks; a locked item stays checked out.
                case AutoVersion.CheckOutUnlockedCheckIn:
                    if (!checkedOut)
                    {
                        response = verItem.CheckOut();
                        if (!response.IsSuccess) return response;
                        verItem.AutoCheckIn = true;
                        if (resumableUpload != null)
                        {
                            resumableUpload.CheckInOnFileComplete = true;
                        }
                    }
                    response = UpdateResourceData(resource, inputStream, contentType, out fileComplete);
                    if (!checkedOut)
                    {
                        if (fileComplete)
                        {
                            if (resumableUpload == null || resumableUpload.CheckInOnFileComplete)
                            {
                                if (lockObj == null || lockObj.ActiveLocks.Length == 0)
                                {
                                    WebDAVResponse checkInResponse = verItem.CheckIn(out newVersionUrl);
                                    if (!checkInResponse.IsSuccess) return checkInResponse; 
                                }
                            }
                        }
                    }
                    break;
                // Checks out if needed and writes, but never checks in here. A checkout made in
                // this call sets AutoCheckIn true after the write, whether or not the file is
                // complete.
                case AutoVersion.CheckOut:
                    if (!checkedOut)
                    {
                        response = verItem.CheckOut();
                        if (!response.IsSuccess) return response;
                        needCheckIn = true;
                    }
                    response = UpdateResourceData(resource, inputStream, contentType, out fileComplete);
                    if (needCheckIn)
                    {
                        verItem.AutoCheckIn = true;
                    }
                    
                    break;
                // Only a locked item is checked out. If the item is still not checked out
                // afterwards, nothing is written and ConflictResponse is returned. AutoCheckIn is
                // set only when this call checked out and the file is complete.
                case AutoVersion.LockedCheckOut:
                    if (!checkedOut && lockObj != null && lockObj.ActiveLocks.Length > 0)
                    {
                        response = verItem.CheckOut();
                        if (!response.IsSuccess) return response;
                        needCheckIn = true;
                    }

                    if (verItem.CheckedOut)
                    {
                        response = UpdateResourceData(resource, inputStream, contentType, out fileComplete);

                        if (fileComplete)
                        {
                            if (needCheckIn)
                            {
                                verItem.AutoCheckIn = needCheckIn;
                            }
                        }
                    }
                    else
                    {
                        response = new ConflictResponse();
                    }

                    break;
                // Without autoversioning, content is written only into an item that is already
                // checked out; otherwise the result is ConflictResponse.
                case AutoVersion.NoAutoVersioning:
                default:
                    if (!checkedOut)
                    {
                        response = new ConflictResponse();
                    }
                    else
                    {
                        response = UpdateResourceData(resource, inputStream, contentType, out fileComplete);
                    }

                    break;
            }

            return response;
        }

    #region IUploadItemInfo interface

        /// <summary>
        /// Interface which provides source for create and update methods.
        /// </summary>
        protected interface IUploadItemInfo
        {
            /// <summary>
            /// Returns the parent folder and the target name; a null parent makes CreateNewResource
            /// fail with 409.
            /// </summary>
            IFolder GetParentAndName(out string name);

            /// <summary>
            /// Called after the resource has been created or converted, so it must return the item
            /// now at the target.
            /// </summary>
            IResource GetItem();

            Stream Stream
            {
                get;
            }

            string ContentType
            {
                get;
            }
        }

        #endregion

    #region File operation methods

        /// <summary>
        /// Creates the resource in the parent folder, then fetches it through GetItem and writes
        /// the content. A missing parent throws 409. A failed write replaces the creation result,
        /// while a successful one returns the creation response.
        /// </summary>
        private WebDAVResponse CreateNewResource(IUploadItemInfo itemInfo) {

            string name;
            IFolder parent = itemInfo.GetParentAndName(out name);
            RequireParentExists(parent);

            WebDAVResponse response = parent.CreateResource(name);
            if (response.IsSuccess) {
                WebDAVResponse updateResponse = UpdateContentAndPutUnderVersionControl(itemInfo.GetItem(), itemInfo.Stream, itemInfo.ContentType);
                if (!updateResponse.IsSuccess) return updateResponse;
            }
            return response;
        }

        /// <summary>
        /// Turns the lock-null item into a real resource, then writes its content the same way as
        /// CreateNewResource.
        /// </summary>
        private WebDAVResponse ConvertToResource(ILockNull item, IUploadItemInfo itemInfo) {
            WebDAVResponse response = item.ConvertToResource();
            if (response.IsSuccess) {
                WebDAVResponse updateResponse = UpdateContentAndPutUnderVersionControl(itemInfo.GetItem(), itemInfo.Stream, itemInfo.ContentType);
                if (!updateResponse.IsSuccess) return updateResponse;
            }
            return response;

        }




        /// <summary>
        /// Writes content into a newly created resource. Only when the write succeeds and the whole
        /// file has arrived is a versionable resource put under version control, and then only if
        /// the engine setting allows it. A null resource yields ServerErrorResponse.
        /// </summary>
        private WebDAVResponse UpdateContentAndPutUnderVersionControl(IResource newResource, Stream inputStream, string contentType) {

            if (newResource != null) {
                bool fileComplete;
                WebDAVResponse response = UpdateResourceData(newResource, inputStream, contentType, out fileComplete);
                if (response.IsSuccess) {
                    if (fileComplete && newResource is IVersionableItem) {
                        AutoPutUnderVersionControl((IVersionableItem)newResource);
                    }
                }
                return response;
            }

            return new ServerErrorResponse();
        }
    #endregion

    }
}
