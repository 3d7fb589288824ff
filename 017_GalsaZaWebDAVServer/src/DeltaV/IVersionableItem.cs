using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Class1;
using System;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.DeltaV
{
    /// <summary>
    /// WebDAV versionable item.
    /// </summary>
    public interface IVersionableItem : IDeltaVItem
    {
        /// <summary>Returns version history url for this item.</summary>
        IHistory VersionHistory { get; }

        /// <summary>
        /// When invoked checks in this item and creates a new version.
        /// </summary>
        Task<string> CheckInAsync();

        /// <summary>
        /// Checks out this item so that it can be edited as it does not allow concurrent editing. 
        /// </summary>
        /// <param name="isAutoCheckOut">Set to true for auto check out operations, otherwise false.</param>
        Task CheckOutAsync(bool isAutoCheckOut);

        /// <summary>
        /// Reverts this file to the prior checked-in version.
        /// </summary>
        Task UnCheckOutAsync();

        /// <summary>
        /// Overwrites the contents of the existing file with the specified version.
        /// </summary>
        /// <param name="version">Version to move the file to, cannot be <see langword="null"/>.</param>
        Task UpdateToVersionAsync(IVersion version);

        /// <summary>Sets auto-versioning mode.</summary>       
        Task SetAutoVersionAsync(AutoVersion value);

        /// <summary>Gets auto-versioning mode.</summary>       
        Task<AutoVersion> GetAutoVersionAsync();

        /// <summary>
        /// Gets value indicating whether this item was checked out.
        /// </summary>
        bool IsCheckedOut { get; }

        /// <summary>
        /// Puts this item under version control.
        /// </summary>
        /// <param name="enable">True to put this item under version control, false - otherwise.</param>
        Task PutUnderVersionControlAsync(bool enable);

        /// <summary>Gets value indicating whether this item was automatically checked out.</summary> 
        bool IsAutoCheckedOut { get; }
    }
}
