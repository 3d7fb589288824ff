namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Specifies a well-known principal identifier.
    /// </summary>
    /// <element name="dav:all">
    /// <code>
    /// &lt;!ELEMENT all EMPTY&gt; <br />
    /// </code>
    /// </element>
    /// <element name="dav:authenticated">
    /// <code>
    /// &lt;!ELEMENT authenticated EMPTY&gt; <br />
    /// </code>
    /// </element>
    /// <element name="dav:unauthenticated">
    /// <code>
    /// &lt;!ELEMENT unauthenticated EMPTY&gt; <br />
    /// </code>
    /// </element>
    /// <element name="dav:self">
    /// <code>
    /// &lt;!ELEMENT self EMPTY&gt; <br />
    /// </code>
    /// </element>
    /// <element name="dav:owner">
    /// <code>
    /// &lt;!ELEMENT owner EMPTY&gt; <br />
    /// </code>
    /// </element>
    /// <element name="dav:group">
    /// <code>
    /// &lt;!ELEMENT group EMPTY&gt; <br />
    /// </code>
    /// </element>
    public enum WellKnownPrincipal
    {
        /// <summary>
        /// A principal identifier addresses all principals.
        /// </summary>
        All = 0,

        /// <summary>
        /// 
        /// Addresses any authenticated principal.
        /// A subject is authenticated if some protocol mechanism or environmental context has sufficient 
        /// information to bind the subject to an identifier.
        /// An unauthenticated subject is not bound to an identifier.
        /// </summary>
        Authenticated = 1,

        /// <summary>
        /// Addresses any principal that is not authenticated.
        /// </summary>
        Unauthenticated = 2,
        /// <summary>
        /// Addresses the principal that the requested resource itself represents.
        /// </summary>
        Self = 3,
        /// <summary>
        /// Addresses the principal named in the resource's DAV:owner property.
        /// </summary>
        Owner = 4,
        /// <summary>
        /// Addresses members of the group named in the resource's DAV:group property.
        /// </summary>
        Group = 5
    }
}
