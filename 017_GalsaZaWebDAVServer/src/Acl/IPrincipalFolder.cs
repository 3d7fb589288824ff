using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl;

namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Represents the folder with principals.
    /// </summary>
    public interface IPrincipalFolder : IAccessControl, IItemCollection
    {
        /// <summary>
        /// Creates principal folder.
        /// </summary>
        /// <param name="name">Name of the principal folder to create.</param>
        /// <returns>Newly created principal folder.</returns>
        Task<IPrincipalFolder> CreateFolderAsync(string name);

        /// <summary>
        /// Creates principal.
        /// </summary>
        /// <param name="name">Name of the principal to create.</param>
        /// <returns></returns>
        Task<IPrincipal> CreatePrincipalAsync(string name);

        /// <summary>
        /// Finds a list of principals where specified property names contains the given value

        /// </summary>
        /// <param name="propValuesToSearch">List of name-value pairs to search principals by.</param>
        /// <param name="propsToReturn">All properties that must be returned for each found principal</param>
        /// <returns></returns>
        /// <element name="dav:principal-property-search">
        /// <code>
        /// &lt;!ELEMENT principal-property-search ( property-search+, prop?, apply-to-principal-collection-set? )&gt;<br />
        /// &lt;!ELEMENT property-search ( prop, match )&gt;<br />
        /// </code>
        /// </element>
        /// <remarks>
        /// <para>If no properties are specified - all matching principals with all properties will return. 
        /// If a client does not have the read privilege on a property, resources with that property are not returned 
        /// if the search criteria is based on that property.</para>
        /// </remarks>
        Task<IEnumerable<IPrincipal>> FindPrincipalsByPropertyValuesAsync(IList<PropertyValue> propValuesToSearch, IList<PropertyName> propsToReturn);


        /// <summary>
        /// Returns descriptions of searchable properties for principals
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<PropertyDescription>> GetPrincipalSearcheablePropertiesAsync();

        /// <summary>
        /// Returns principal from folder for REPORTs, OPTIONS and ACL methods.
        /// </summary>
        /// <param name="props">Collection of property names to return in the searchpropertyset respose element for the specified resource.</param>
        /// <returns>The property that should be searechable, such as name, description etc.</returns>
        Task<IEnumerable<IPrincipal>> GetMatchingPrincipalsAsync(IList<PropertyName> props);
    }
}
