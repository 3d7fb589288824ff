using GalsaZa.Server;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.DeltaV
{
    /// <summary>
    /// WebDAV DeltaV item.
    /// </summary>
    public interface IDeltaVItem : IHierarchyItem
    {
        /// <summary>
        /// Sets comment of this version.
        /// </summary> 
        /// <param name="comment">Comment to be set.</param>
        Task SetCommentAsync(string comment);

        /// <summary>Returns version comment.</summary> 
        Task<string> GetCommentAsync();

        /// <summary>Sets version creator display name.</summary>                
        Task SetCreatorDisplayNameAsync(string creatorDisplayName);

        /// <summary>Returns version creator display name.</summary> 
        Task<string> GetCreatorDisplayNameAsync();
    }
}
