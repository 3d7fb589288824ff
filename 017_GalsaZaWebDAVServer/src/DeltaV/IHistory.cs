using GalsaZa.Server;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.DeltaV
{
    /// <summary>
    /// Represents a version history resource.
    /// </summary>
    public interface IHistory : IHierarchyItem
    {
        /// <summary>
        /// Gets current version for this history resource.
        /// </summary>
        Task<IVersion> GetCurrentVersionAsync();

        /// <summary>
        /// Returns an editable version history resource.
        /// </summary>
        Task<IEnumerable<IVersion>> GetVersionSetAsync(IList<PropertyName> propNames);

        /// <summary>                            
        /// Returns root version item in the version history resource.
        /// </summary>
        Task<IVersion> GetRootVersionAsync();
    }
}
