using System;

namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// Class <c>ErrorDetails</c> describes WebDAV protocol error and provides a reference to documentation for the error.
    /// </summary>
    public struct ErrorDetails : IEquatable<ErrorDetails>
    {
        /// <summary>
        /// Creates an instance of <c>ErrorDetails</c> class.
        /// </summary>
        /// <param name="namespace">Error namespace.</param>
        /// <param name="name">Error name.</param>
        public ErrorDetails(string @namespace, string name) : this()
        {
            // Neither value is checked, so either may be null; equality and hashing both handle
            // null.
            this.Namespace = @namespace;
            this.Name = name;
        }

        /// <summary>
        /// Every predefined detail below uses this namespace, so all of them render in DAV: and
        /// differ only by Name.
        /// </summary>
        internal const string DAV = "DAV:";

        /// <summary>
        /// The element (node) name that is returned in the error response body when the request attempts to modify a resource that must be checked in. 
        /// <para>If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.</para>
        /// </summary>
        public static readonly ErrorDetails MUST_BE_CHECKED_IN = new ErrorDetails(DAV, "must-be-checked-in"); 
        
        ///<summary> 
        /// The element (node) name that is returned in the error response body when the request attempts to modify a resource that is not checked out.<br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        ///</summary>
        public static readonly ErrorDetails MUST_BE_CHECKED_OUT = new ErrorDetails(DAV, "must-be-checked-out"); 
        ///<summary>
        /// The element (node) name that is returned in the error response body when the request attempts to MOVE a version history.<br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        ///</summary>
        public static readonly ErrorDetails CANNOT_RENAME_HISTORY = new ErrorDetails(DAV, "cannot-rename-history");
        ///<summary>
        /// The element (node) name that is returned in the error response body when the request attempts to COPY a version history.<br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        ///</summary>
        public static readonly ErrorDetails CANNOT_COPY_HISTORY = new ErrorDetails(DAV, "cannot-copy-history");
        ///<summary>
        /// The element (node) name that is returned in the error response body when the request requires a checked-out version-controlled resource.<br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        ///</summary>
        public static readonly ErrorDetails MUST_BE_CHECKED_OUT_VERSION_CONTROLLED_RESOURCE = new ErrorDetails(DAV, "must-be-checked-out-version-controlled-resource");
        ///<summary>
        /// The element (node) name that is returned in the error response body when the request would turn the version history into something other than a tree.<br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        ///</summary>
        public static readonly ErrorDetails VERSION_HISTORY_IS_TREE = new ErrorDetails(DAV, "version-history-is-tree");
        ///<summary>
        /// The element (node) name that is returned in the error response body when the request attempts to modify version-controlled content. <br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        ///</summary>
        public static readonly ErrorDetails CANNOT_MODIFY_VERSION_CONTROLLED_CONTENT = new ErrorDetails(DAV, "cannot-modify-version-controlled-content"); 
        ///<summary>
        /// The element (node) name that is returned in the error response body when the request attempts to modify a version-controlled property that can only be modified by (automatic) action of a server. <br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        ///</summary>
        public static readonly ErrorDetails CANNOT_MODIFY_VERSION_CONTROLLED_PROPERTY = new ErrorDetails(DAV, "cannot-modify-version-controlled-property"); 
        ///<summary>
        /// The element (node) name that is returned in the error response body when the request attempts to set a live property that is not defined for the resource.<br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        ///</summary>
        public static readonly ErrorDetails SUPPORTED_LIVE_PROPERTY = new ErrorDetails(DAV, "supported-live-property");
        ///<summary>
        /// The element (node) name that is returned in the error response body when the request attempts to modify a version.<br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        ///</summary>
        public static readonly ErrorDetails CANNOT_MODIFY_VERSION = new ErrorDetails(DAV, "cannot-modify-version");
        ///<summary>
        /// The element (node) name that is returned in the error response body when the request attempt to rename a version. <br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        ///</summary>
        public static readonly ErrorDetails CANNOT_RENAME_VERSION = new ErrorDetails(DAV, "cannot-rename-version");
        ///<summary>
        /// The element (node) name that is returned in the error response body when the request attempts to delete a version.<br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        ///</summary>
        public static readonly ErrorDetails NO_VERSION_DELETE = new ErrorDetails(DAV, "no-version-delete"); 
        ///<summary>
        /// The element (node) name that is returned in the error response body when the request attempts to <b>REPORT</b> an unsupported value. <br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        ///</summary>
        public static readonly ErrorDetails SUPPORTED_REPORT = new ErrorDetails(DAV, "supported-report"); 

        /// <summary>
        /// <para>
        /// The element (node) name that is returned in the error response body when the request attempts to modify a protected property.</para><br/>
        /// 
        /// <para>An attempt to modify a protected property, for example resource type, creation date, content language, content lenght, content encoding and content type.</para><br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to  <see cref="DavForbiddenException.ErrorDetails"/>.
        /// </summary>       
        public static readonly ErrorDetails CANNOT_MODIFY_PROTECTED_PROPERTY = new ErrorDetails(DAV, "cannot-modify-protected-property");

        /// <summary>
        /// The element (node) name that is returned in the error response body when the server does not accept a PROPFIND request with infinite depth. <br/>
        /// 
        /// If the error status code is 400 Bad request mapped to <see cref="DavBadRequestException.ErrorDetails"/>.
        /// </summary>
        public static readonly ErrorDetails PROPFIND_FINITE_DEPTH = new ErrorDetails(DAV, "propfind-finite-depth");
        /// <summary>
        /// The element (node) name that is returned in the error response body when live properties cannot be preserved. <br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        /// </summary>
        public static readonly ErrorDetails PRESERVED_LIVE_PROPERTIES = new ErrorDetails(DAV, "preserved-live-properties");
        /// <summary>
        /// The element (node) name that is returned in error response describing a <see cref="DavMethod.LOCK"/> request that conflicts with an existing lock.<br/>
        /// 
        /// If the error status code is 423 Locked mapped to <see cref="DavLockedException.ErrorDetails"/>.
        /// </summary>
        public static readonly ErrorDetails NO_CONFLICTING_LOCK = new ErrorDetails(DAV, "no-conflicting-lock");
        /// <summary>
        /// The element (node) name that is returned in error response describing error that a required lock token was not submitted in <c>If:</c> header. <br/>
        /// 
        /// If the error status code is 423 Locked mapped to <see cref="DavLockedException.ErrorDetails"/>.
        /// </summary>
        public static readonly ErrorDetails LOCK_TOKEN_SUBMITTED = new ErrorDetails(DAV, "lock-token-submitted"); 
        /// <summary>
        /// The element (node) name that is returned in error response describing error that <c>Lock-Token</c> does not match the target. <br/>
        /// 
        /// If the error status code is 423 Locked mapped to <see cref="DavLockedException.ErrorDetails"/>.
        /// </summary>
        public static readonly ErrorDetails LOCK_TOKEN_MATCHES_REQUEST_URI = new ErrorDetails(DAV, "lock-token-matches-request-uri");
        /// <summary>
        /// The element (node) name that is returned in the error response body when the body contains external entities within DTD definitions. <br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        /// </summary>
        public static readonly ErrorDetails NO_EXTERNAL_ENTITIES = new ErrorDetails(DAV, "no-external-entities");
        /// <summary>
        /// The element (node) name that is returned in the error response body when result size is larger than server is able to report. <br/>
        /// 
        /// If the error status code is 403 Forbidden mapped to <see cref="DavForbiddenException.ErrorDetails"/>.
        /// </summary>
        public static readonly ErrorDetails NUMBER_OF_MATCHES_WITHIN_LIMITS = new ErrorDetails(DAV, "number-of-matches-within-limits"); 
        

        /// <summary>
        /// Namespace of the element (node) describing error.
        /// </summary>
        public string Namespace { get; private set; }

        /// <summary>
        /// Name of the element (node) describing error.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Determines whether instance is equals to the specified object.
        /// </summary>
        public bool Equals(ErrorDetails other)
        {
            // The static object.Equals is used, so two null names or namespaces count as equal and
            // no null check is needed. Strings are compared ordinally and case-sensitively.
            return Equals(other.Namespace, this.Namespace) && Equals(other.Name, this.Name);
        }

        /// <summary>
        /// Comparison opration.
        /// </summary>
        public static bool operator ==(ErrorDetails left, ErrorDetails right)
        {
            // The operator goes through Equals, so == and Equals always agree.
            return left.Equals(right);
        }

        /// <summary>
        /// Comparison opration.
        /// </summary>
        public static bool operator !=(ErrorDetails left, ErrorDetails right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to this instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            // Only an exact boxed ErrorDetails can be equal; a boxed nullable holding a value
            // boxes as ErrorDetails, so it also matches.
            if (obj.GetType() != typeof (ErrorDetails)) return false;
            return Equals((ErrorDetails) obj);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // The multiply and XOR may overflow, so unchecked keeps them wrapping instead of
            // throwing in checked builds.
            unchecked
            {
                // A null part adds 0. Namespace is multiplied by 397 first, so swapping the name
                // and the namespace usually yields a different hash.
                return ((Namespace != null ? Namespace.GetHashCode() : 0)*397) ^ (Name != null ? Name.GetHashCode() : 0);
            }
        }
    }

   

}
