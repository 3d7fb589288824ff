using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.DeltaV
{
    /// <summary>
    /// Represents a version resource.
    /// </summary>
    public interface IVersion : IDeltaVItem
    {
        /// <summary>
        /// Returns successor version.                 
        /// </summary>
        Task<IVersion> GetSuccessorAsync();

        /// <summary>
        /// Returns predecessor version.                 
        /// </summary>
        Task<IVersion> GetPredecessorAsync();

        /// <summary>
        /// Returns versionable url for this version.
        /// </summary>
        Task<IVersionableItem> GetVersionableItemAsync();

        /// <summary>
        /// Gets version name.
        /// </summary>
        string VersionName { get; }
    }
}
