using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.CardDav
{
    /// <summary>
    /// Addressbook report specification.
    /// </summary>
    public interface IAddressbookReport
    {
        /// <summary>
        /// Gets files by URIs.
        /// </summary>
        /// <param name="pathList">List of paths to files. All items must be located in this folder.</param>
        /// <param name="propNames">List of properties to be returned with each file.</param>
        /// <returns>List of files.</returns>
        Task<IEnumerable<ICardFile>> MultiGetAsync(IEnumerable<string> pathList, IEnumerable<PropertyName> propNames);

        /// <summary>
        /// Returns list of items by query.
        /// </summary>
        /// <param name="rawQuery">SQL92 query.
        /// </param>
        /// <param name="propNames">List of properties to be returned with each file.</param>
        /// <returns>List of files that satisfy the query.</returns>
        /// <remarks>Refer to http://msdn.microsoft.com/en-us/library/ms711994.aspx and http://msdn.microsoft.com/en-us/library/ee203996.aspx 
        /// for the detailed syntax of the SQL query. If your backend does not support SQL queries, you may write own SQL parser.</remarks> 
        Task<IEnumerable<ICardFile>> QueryAsync(string rawQuery, IEnumerable<PropertyName> propNames);
    }
}
