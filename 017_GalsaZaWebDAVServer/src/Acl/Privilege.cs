using System;
using System.Linq;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Specifies which methods a principal is allowed to invoke on the resource to which the ACL is attached if the ACE 
    /// is scoped to the same element.
    /// </summary>
    public struct Privilege : IEquatable<Privilege>
    {
        /// <summary>
        /// All built-in privileges are in the DAV: namespace; custom privileges may use any
        /// namespace.
        /// </summary>
        private const string DAV_NAMESPACE = "DAV:";

        /// <summary>
        /// Creates a new instance of the <see cref="Privilege"/> struct with the given namespace and name. 
        /// </summary>
        public Privilege(string @namespace, string name)
        {
            Namespace = @namespace;
            Name = name;
        }

        /// <summary>
        /// Can do a GET, HEAD or PROPFIND.
        /// </summary>
        public static readonly Privilege Read = new Privilege(DAV_NAMESPACE, "read");

        /// <summary>
        /// Write privilege. Indicates the ability to do a PUT, POST, PROPPATCH, MKCOL, MKCALENDAR(CalDAV only), COPY into, DELETE from or MOVE into a collection.
        /// </summary>
        public static readonly Privilege Write = new Privilege(DAV_NAMESPACE, "write");

        /// <summary>
        /// Write properties privilege. Indicates the ability to PROPPATCH the properties of the resource.
        /// </summary>
        public static readonly Privilege WriteProperties = new Privilege(DAV_NAMESPACE, "write-properties");

        /// <summary>
        /// Write content privilege. Indicates the ability to do a PUT, POST or MOVE.
        /// </summary>
        public static readonly Privilege WriteContent = new Privilege(DAV_NAMESPACE, "write-content");

        /// <summary>
        /// Unlock privilege. Indicates the ability to do a UNLOCK request belonging to another principal.
        /// </summary>
        public static readonly Privilege Unlock = new Privilege(DAV_NAMESPACE, "unlock");


        /// <summary>
        /// Read ACL privilege. Indicates the ability to do a PROPFIND on DAV:acl property.
        /// </summary>
        public static readonly Privilege ReadAcl = new Privilege(DAV_NAMESPACE, "read-acl");

        /// <summary>
        /// Read current user privilege set privilege. Indicates the ability to do a PROPFIND on DAV:current-user-privilege-set property.
        /// </summary>
        public static readonly Privilege ReadCurrentUserPrivilegeSet = new Privilege(DAV_NAMESPACE, "read-current-user-privilege-set");


        /// <summary>
        /// Write ACL privilege. Indicates the ability to do a ACL method to modify the DAV:acl property.
        /// </summary>
        public static readonly Privilege WriteAcl = new Privilege(DAV_NAMESPACE, "write-acl");

        /// <summary>
        /// Bind privilege. Indicates the ability with respect to a collection to map a URL to a resource.
        /// </summary>
        /// <remarks>
        /// <para>The WebDAV PUT, MKCOL, MOVE, COPY and MKWORKSPACE methods create new variants. 
        /// The bind privilege determines who can use these methods to add new variants to an existing resource.</para>
        /// </remarks>
        public static readonly Privilege Bind = new Privilege(DAV_NAMESPACE, "bind");

        /// <summary>
        /// Unbind privilege. Indicates the ability with respect to a collection to remove a mapping to a resource.
        /// </summary>
        public static readonly Privilege Unbind = new Privilege(DAV_NAMESPACE, "unbind");

        /// <summary>
        /// All can be granted or denied privilege. 
        /// </summary>
        public static readonly Privilege All = new Privilege(DAV_NAMESPACE, "all");

        /// <summary>
        /// Public readonly fields mean a privilege's value never changes after construction.
        /// </summary>
        public readonly string Namespace;

        public readonly string Name;

        /// <summary>
        /// Determines whether the specific <see cref="Privilege" /> is equal to the current <see cref="Privilege" />.
        /// </summary>
        public bool Equals(Privilege other) 
        { 
            // Comparison is ordinal and case-sensitive on both parts, and nulls are handled; so
            // "DAV:"/"Read" is not equal to Read.
            return object.Equals(other.Namespace, Namespace) && object.Equals(other.Name, Name); 
        } 

        /// <summary>
        /// Determines whether the specific object is equal to the current <see cref="Privilege" />.
        /// </summary>
        public override bool Equals(object obj) 
        { 
            // A boxed Privilege is compared by value; any other type, including null, is never
            // equal.
            if (obj == null) 
            { 
                return false; 
            } 
            if (obj.GetType() != typeof(Privilege)) 
            { 
                return false; 
            } 
            return this.Equals((Privilege)obj); 
        } 

        /// <summary>
        /// Serves as a hash function for <see cref="Privilege" />.
        /// </summary>
        public override int GetHashCode() 
        { 
            // Multiplying by 397 mixes the namespace hash into the name hash; a null part counts
            // as 0, so default(Privilege) hashes to 0.
            return ((Namespace != null ? Namespace.GetHashCode() : 0) * 397) ^ (Name != null ? Name.GetHashCode() : 0); 
        } 

        /// <summary>
        /// Checks if objects are the same.
        /// </summary>
        public static bool operator== (Privilege left, Privilege right) 
        { 
            return left.Equals(right); 
        } 

        /// <summary>
        /// Checks if objects are different.
        /// </summary>
        public static bool operator !=(Privilege left, Privilege right) 
        { 
            return !left.Equals(right); 
        } 

        /// <summary>
        /// Returns a <see cref="String" /> that represents this instance.
        /// </summary>
        public override string ToString()
        {
            // Joins namespace and name with a colon; DAV: privileges therefore print with two
            // colons, e.g. "DAV::read".
            return string.Format("{0}:{1}", Namespace, Name);
        }
    }
}
