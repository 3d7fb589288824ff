using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Handler.Util;

namespace GalsaZa.WebDAV.Server.Quota
{
    /// <summary>
    /// This <see cref="DavException"/> fires when there is no free storage left to execute the requested command.
    /// </summary>
    public class InsufficientStorageException : DavException
    {
        /// <summary>
        /// Define exception description: there is still enough storage left to execute the command but maximum number of user files has already been reached.  
        /// </summary>
        public static readonly ErrorDetails QUOTA_NOT_EXCEEDED = new ErrorDetails("DAV:", "quota-not-exceeded");

        /// <summary>
        /// Define exception description: there is not enough storage left.  
        /// </summary>
        public static readonly ErrorDetails SUFFICIENT_DISK_SPACE = new ErrorDetails("DAV:", "sufficient-disk-space");

        /// <summary>
        /// Creates new <see cref="InsufficientStorageException"/> with default exception text.
        /// </summary>
        public InsufficientStorageException() : this("Insufficient storage", SUFFICIENT_DISK_SPACE)
        {
        }

        /// <summary>
        /// Creates new <see cref="InsufficientStorageException"/>.
        /// </summary>
        /// <param name="message">Specifies the exception message.</param>
        /// <param name="reason"><see cref="ErrorDetails"/> stating exception reason: used to specify the reason user didn't get enough storage,
        /// i.e. quota reached or dis space running low.
        /// You can use one of the predefined values: <see cref="QUOTA_NOT_EXCEEDED"/> and <see cref="SUFFICIENT_DISK_SPACE"/>, or any other <see cref="ErrorDetails"/> desired. </param>
        public InsufficientStorageException(string message, ErrorDetails reason) : base(message, DavStatus.INSUFFICIENT_STORAGE, reason)
        {
        }
    }
}
