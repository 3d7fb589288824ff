using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Provides the principal of the current user.
    /// </summary>
    public interface ICurrentUserPrincipal : IAccessControl
    {
        /// <summary>
        /// Gets the principal that represents the current user.
        /// </summary>
        /// <returns>Principal of the current user.</returns>
        Task<IPrincipal> GetCurrentUserPrincipalAsync();
    }
}
