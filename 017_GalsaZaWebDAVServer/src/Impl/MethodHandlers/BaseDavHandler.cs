using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.Server.Extensibility;
using GalsaZa.WebDAV.Server.DeltaV;
namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// Represents the base class for all dav handlers.
    /// </summary>
    abstract class BaseDavHandler : IMethodHandler<IHierarchyItem>
    {
        protected const string nsDav = "DAV:";
        /// <summary>
        /// Defines whether the returned output should be buffered.
        /// </summary>
        public virtual bool EnableOutputBuffering { get { return true; } }

        /// <summary>
        /// Defines whether the output body should be logged if a debug log is written.
        /// </summary>
        public virtual bool EnableOutputDebugLogging { get { return true; } }

        /// <summary>
        /// Defines whether the body of a request should be logged when a debug log is written.
        /// </summary>
        public virtual bool EnableInputDebugLogging { get { return true; } }

        /// <summary>
        /// Processes the request asynchronously.
        /// </summary>
        /// <param name="context">Context for this operation.</param>
        /// <param name="item">Item the request should be applied to.</param>
        public abstract Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item);

        /// <summary>
        /// Ensures that the handler applies to the given item.
        /// </summary>
        /// <param name="item">The item in the request.</param>
        /// <returns>True if the handler applies to the given item, false if it doesn't apply.</returns>
        public abstract bool AppliesTo(IHierarchyItem item);
            

        /// <summary>
        /// Checks whether there is an item in the repository, throws DavException if item doesn't exist.
        /// </summary>
        /// <param name="item">Item last WebDAV method was applied to.</param>
        protected static void RequireExists(IHierarchyItemBase item)
        {
            // A null item stands for a path with no resource, which gives 404.
            if (item == null)
                throw new DavException("Item doesn't exist", DavStatus.NOT_FOUND);
        }

        /// <summary>
        /// Requires that item to have a parent.
        /// </summary>
        /// <param name="parent">The parent item.</param>
        /// <exception cref="DavException">This exception is thrown when the required item to have a parent is not found.</exception>
        protected static void RequireParentExists(IItemCollection parent)
        {
            // A missing parent gives 409 Conflict rather than 404.
            if (parent == null)
                throw new DavException("Item's parent doesn't exist", DavStatus.CONFLICT);
        }

        /// <summary>
        /// Ensures that the item is checked in, throws DavException if it's not.
        /// </summary>
        /// <param name="item">The item last WebDAV method was applied to.</param>
        protected void RequireCheckedIn(IVersionableItem item)
        {
            if (item.IsCheckedOut)
                throw new DavException("Item must be checked in.", DavStatus.CONFLICT, ErrorDetails.MUST_BE_CHECKED_IN);
        }

        /// <summary>
        /// Ensures that the item is checked out, throws DavException if it's not.
        /// </summary>
        /// <param name="item">The item last WebDAV method was applied to.</param>
        protected void RequireCheckedOut(IVersionableItem item)
        {
            if (!item.IsCheckedOut)
                throw new DavException("Item must be checked out.", DavStatus.CONFLICT, ErrorDetails.MUST_BE_CHECKED_OUT);
        }

        /// <summary>
        /// Check 'Overwrite' header of the request, throws DavException if specified overwrite argument is false.
        /// </summary>
        /// <param name="overwrite">False if this handler should fail when there is an item at destination already.</param>
        protected void RequireOverwrite(bool overwrite)
        {
            if (!overwrite)
                throw new DavException("The destination item exists. If you wish to overwrite it the Overwrite header must be 'T'.", DavStatus.PRECONDITION_FAILED);
        }

        /// <summary>
        /// Ensures the item is of specific type, throws DavException if item is not of required type.
        /// </summary>
        /// <typeparam name="T">Type of item handler expects.</typeparam>
        /// <param name="item">Item the last WebDAV method was applied to.</param>
        protected T RequireItemOfType<T>(IHierarchyItemBase item) where T : class
        {
            T res = item as T;
            // A failed cast means the method is not supported for this kind of item, which gives
            // 405.
            if (res == null)
                throw new DavException("The method is not allowed for the item.", DavStatus.NOT_ALLOWED);

            return res;
        }

        /// <summary>
        /// Checks whether the item is under version control, throws exception if not.
        /// </summary>
        /// <param name="verItem">Item the last WebDAV method was applied to.</param>
        protected void RequireUnderVersionControl(IVersionableItem verItem)
        {
            if (verItem.VersionHistory == null)
                throw new DavException("The item must be under version control.", DavStatus.CONFLICT);
        }
    }
}
