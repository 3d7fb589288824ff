/*
 * Holds string constants for the local names of WebDAV access-control properties and XML elements,
 * grouped in two nested classes so other code can use them without repeating literals. No XML
 * namespace is attached to any of them, and nothing here holds state or behaviour.
 */
namespace GalsaZa.WebDAV.Server.Impl
{
    /// <summary>
    /// Class representing an ACL support in Webdav
    /// </summary>
    /// <exclude/>
    internal class Acl
    {
        /// <summary>
        /// Live property names
        /// </summary>
        internal class PropertyNames
        {
            /// <summary>
            /// Local names of live properties. XML names are compared exactly, so the mixed case in
            /// "principal-URL" and "alternate-URI-set" must be kept as written.
            /// </summary>
            internal const string GROUP_MEMBERSHIP = "group-membership";
            internal const string ALTERNATE_URI_SET = "alternate-URI-set";
            internal const string PRINCIPAL_URL = "principal-URL";
            internal const string GROUP_MEMBER_SET = "group-member-set";
            internal const string INHERITED_ACL_SET = "inherited-acl-set";
            internal const string GROUP = "group";
            internal const string ACL_RESTRICTIONS = "acl-restrictions";
            internal const string CURRENT_USER_PRIVILEGE_SET = "current-user-privilege-set";
            internal const string SUPPORTED_PRIVILEGE_SET = "supported-privilege-set";
            internal const string PRINCIPAL_COLLECTION_SET = "principal-collection-set";
            internal const string ACL = "acl";
            internal const string OWNER = "owner";
        }

        /// <summary>
        /// Prebuilt xml element names
        /// </summary>
        internal class Elements
        {
            /// <summary>
            /// Names of report and search elements. PRINCIPAL_PROP_SET holds
            /// "acl-principal-prop-set", not "principal-prop-set", so go by the value, not the
            /// constant name.
            /// </summary>
            internal const string PROPERTY = "property";
            internal const string PRINCIPAL_PROPERTY = "principal-property";
            internal const string PRINCIPAL_MATCH = "principal-match";
            internal const string PRINCIPAL_PROP_SET = "acl-principal-prop-set";
            internal const string PRINCIPAL_PROPERY_SEARCH = "principal-property-search";
            internal const string PRINCIPAL_SEARCH_PROPERTY_SET = "principal-search-property-set";

            /// <summary>
            /// Restriction names that can appear inside an acl-restrictions value.
            /// </summary>
            internal const string REQUIRED_PRINCIPAL = "required-principal";
            internal const string NO_INVERT = "no-invert";
            internal const string GRANT_ONLY = "grant-only";

            /// <summary>
            /// Children of a supported-privilege entry: its text description and the flag marking
            /// it abstract.
            /// </summary>
            internal const string DESCRIPTION = "description";
            internal const string ABSTRACT = "abstract";

            internal const string SUPPORTED_PRIVILEGE = "supported-privilege";

            /// <summary>
            /// Names for building and reading access control entries: the principal they apply to,
            /// whether they are inverted, protected or inherited, and whether they grant or deny
            /// the listed privileges.
            /// </summary>
            internal const string PRINCIPAL = "principal";
            internal const string ACE = "ace";
            internal const string INVERT = "invert";
            internal const string PROTECTED = "protected";
            internal const string INHERITED = "inherited";
            internal const string PRIVILEGE = "privilege";
            internal const string GRANT = "grant";
            internal const string DENY = "deny";
            internal const string ALL = "all";


            /// <summary>
            /// Pseudo-principals written as element names in place of a principal URL.
            /// </summary>
            internal const string AUTHENTICATED = "authenticated";
            internal const string UNAUTHENTICATED = "unauthenticated";
            internal const string SELF = "self";
        }
    }
}
