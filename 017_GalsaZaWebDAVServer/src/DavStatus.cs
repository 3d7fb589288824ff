using GalsaZa.WebDAV.Server.Impl;
using System;

namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// Represents WebDAV error code.
    /// </summary>
    public struct DavStatus : IEquatable<DavStatus>
    {
        /// <summary>
        /// Gets the status code.
        /// </summary>
        public int Code { get; private set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the HTTP-conform string representation; is: <c>"HTTP/1.1 " + Code + " " + Description</c>.
        /// </summary>
        public string HttpString
        {
            // For NOT_FOUND this gives "HTTP/1.1 404 Not Found".
            get
            {
                return string.Format("HTTP/1.1 {0} {1}", Code, Description);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DavStatus"/> struct.
        /// </summary>
        /// <param name="code">status code</param>
        /// <param name="description">textual description of status code</param>
        public DavStatus(int code, string description)
            : this()
        {
            // A null description is rejected here, but an empty one is accepted.
            ArgumentUtil.CheckArgumentNotNull(description, "description");

            // Code is not checked for range; any int is kept as given.
            this.Code = code;
            this.Description = description;
        }

        /// <summary>
        /// Status code 200.
        /// </summary>
        public static readonly DavStatus OK = new DavStatus(200, "OK");
        /// <summary>
        /// Status code 401.
        /// </summary>
        public static readonly DavStatus UNAUTHORIZED = new DavStatus(401, "Unauthorized");
        /// <summary>
        /// Status code 409.
        /// </summary>
        public static readonly DavStatus CONFLICT = new DavStatus(409, "Conflict");
        ///<summary>
        /// Status code 201.
        ///</summary>
        public static readonly DavStatus CREATED = new DavStatus(201, "Created");
        ///<summary>
        /// Status code 424.
        ///</summary>
        public static readonly DavStatus FAILED_DEPENDENCY = new DavStatus(424, "Failed Dependency");
        ///<summary>
        /// Status code 423.
        ///</summary>
        public static readonly DavStatus LOCKED = new DavStatus(423, "Locked");
        ///<summary>
        /// Status code 204.
        ///</summary>
        public static readonly DavStatus NO_CONTENT = new DavStatus(204, "No Content");
        ///<summary>
        /// Status code 405.
        ///</summary>
        public static readonly DavStatus NOT_ALLOWED = new DavStatus(405, "Method Not Allowed");
        ///<summary>
        /// Status code 412.
        ///</summary>
        public static readonly DavStatus PRECONDITION_FAILED = new DavStatus(412, "Precondition Failed");
        ///<summary>
        /// Status code 500.
        ///</summary>
        public static readonly DavStatus INTERNAL_ERROR = new DavStatus(500, "Internal server error");
        ///<summary>
        /// Status code 400.
        ///</summary>
        public static readonly DavStatus BAD_REQUEST = new DavStatus(400, "Bad Request");
        ///<summary>
        /// Status code 207.
        ///</summary>
        public static readonly DavStatus MULTISTATUS = new DavStatus(207, "Multi-Status");
        /// <summary>
        /// Status code 404 - Not Found.
        /// </summary>
        public static readonly DavStatus NOT_FOUND = new DavStatus(404, "Not Found");
        /// <summary>
        /// Status code 304 - Not Modified.
        /// </summary>
        public static readonly DavStatus NOT_MODIFIED = new DavStatus(304, "Not Modified");
        /// <summary>
        /// Status code 206 - Partial Content.
        /// </summary>
        public static readonly DavStatus PARTIAL_CONTENT = new DavStatus(206, "Partial Content");
        /// <summary>
        /// Status code 403 - Forbidden.
        /// </summary>
        public static readonly DavStatus FORBIDDEN = new DavStatus(403, "Forbidden");

        /// <summary>
        /// Status code 501 - Not Implemented.
        /// </summary>
        public static readonly DavStatus NOT_IMPLEMENTED = new DavStatus(501, "Not Implemented");

        /// <summary>
        /// This value compares equal to any other status with code 415, whatever its description.
        /// </summary>
        public static readonly DavStatus UNSUPPORTED_MEDIA_TYPE = new DavStatus(415, "Unsupported media type");

        /// <summary>
        /// Status code 301 - Moved Permanently.
        /// </summary>
        public static readonly DavStatus MOVED_PERMANENTLY = new DavStatus(301, "Moved Permanently");

        /// <summary>
        /// Status code 302 - Found.
        /// </summary>
        public static readonly DavStatus FOUND = new DavStatus(302, "Found");

        /// <summary>
        /// Status code 507 - Insufficient Storage.
        /// </summary>
        public static readonly DavStatus INSUFFICIENT_STORAGE = new DavStatus(507, "Insufficient Storage");


        /// <summary>
        /// Determines whether instance is equals to the specified object.
        /// </summary>
        public bool Equals(DavStatus other)
        {
            // Equality looks only at Code, so new DavStatus(404, "Gone") equals NOT_FOUND.
            // Description is ignored for ==, Equals and GetHashCode alike.
            return other.Code == this.Code;
        }

        /// <summary>
        /// Comparison opration.
        /// </summary>
        public static bool operator ==(DavStatus left, DavStatus right)
        {
            return left.Code == right.Code;
        }

        /// <summary>
        /// Comparison opration.
        /// </summary>
        public static bool operator !=(DavStatus left, DavStatus right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to this instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            // Only an exact boxed DavStatus can be equal; other types, including a boxed int with
            // the same code, return false.
            if (obj.GetType() != typeof (DavStatus)) return false;
            return Equals((DavStatus) obj);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash is the code itself, which is consistent with equality by Code alone.
            return Code;
        }
    }
}
