using System.Linq;

namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Defines error details specific to the <see cref="MethodHandlers.SetAclDavHandler"/> method.
    /// </summary>
    public class SetAclErrorDetails
    {
        #region Pre-conditions

        /// <summary>
        /// No Access Control Element (ACE) may conflict with an ACE specified in the request.
        /// </summary>
        public static readonly ErrorDetails NoAceConflict = new ErrorDetails("DAV:", "no-ace-conflict");

        /// <summary>
        /// No protected Access Control Element (ACE) may conflict with an ACE specified in the request.
        /// </summary>
        public static readonly ErrorDetails NoProtectedAceConflict = new ErrorDetails("DAV:", "no-protected-ace-conflict");
        
        /// <summary>
        /// No inherited Access Control Element (ACE) may conflict with an ACE specified in the request.
        /// </summary>
        public static readonly ErrorDetails NoInheritedAceConflict = new ErrorDetails("DAV:", "no-inherited-ace-conflict");

        /// <summary>
        /// Number of Access Control Element (ACE) in the request or resulting from the request exceeds the number allowed by implementation.
        /// </summary>
        public static readonly ErrorDetails LimitedNumberOfAces = new ErrorDetails("DAV:", "limited-number-of-aces");

        /// <summary>
        /// Denials inherited from the Access Control List(s) of containing Web resource(s) must come before grants for the specified principal.
        /// </summary>
        public static readonly ErrorDetails DenyBeforeGrant = new ErrorDetails("DAV:", "deny-before-grant");
        
        /// <summary>
        /// Indicates that the request attempts to add Access Control Element (ACE) with execution for which <see cref="AclRestriction.GrantOnly"/> set to true value.
        /// </summary>
        public static readonly ErrorDetails GrantOnly = new ErrorDetails("DAV:", "grant-only");

        /// <summary>
        /// Indicates that the client tries to set no-invert ACE.
        /// </summary>
        public static readonly ErrorDetails NoInvert = new ErrorDetails("DAV:", "no-invert");


        /// <summary>
        /// The principal identifies an abstract collection whose principal URLs cannot be used to describe ACE principal.
        /// </summary>
        public static readonly ErrorDetails NoAbstract = new ErrorDetails("DAV:", "no-abstract");

        /// <summary>
        /// The privilege specified in the <see cref="WriteAce"/> is not supported by the item.
        /// </summary>
        public static readonly ErrorDetails NotSupporterPrivilege = new ErrorDetails("DAV:", "not-supported-privilege");

        /// <summary>
        /// An ACE does not contain a principal which is required by the ACL.
        /// </summary>
        public static readonly ErrorDetails MissingRequiredPrincipal = new ErrorDetails("DAV:", "missing-required-principal");

        /// <summary>
        /// The principal identified by the <see cref="WriteAce"/> is not recognized.
        /// </summary>
        public static readonly ErrorDetails RecognizedPrincipal = new ErrorDetails("DAV:", "recognized-principal");

        /// <summary>
        /// The principal identified by the <see cref="WriteAce"/> is not recognized.
        /// </summary>
        public static readonly ErrorDetails AllowedPrincipal = new ErrorDetails("DAV:", "allowed-principal");


        #endregion
    }
}
