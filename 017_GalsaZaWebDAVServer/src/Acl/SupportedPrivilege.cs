using System.Collections.Generic;

namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Describes privilege that is supported by this item.
    /// </summary>
    public class SupportedPrivilege
    {
        /// <summary>
        /// Creates a new instance of the <see cref="SupportedPrivilege"/> class.
        /// </summary>
        public SupportedPrivilege()
        {
            // Starts as an empty array, so the list is never null but rejects Add until it is
            // replaced.
            AggregatedPrivileges = new SupportedPrivilege[0];
        }
        /// <summary>
        /// Gets or sets a privilege instance (namespace and unique id combination).
        /// </summary>
        public Privilege Privilege { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether its possible to grant or deny the privilege.
        /// </summary>
        public bool IsAbstract { get; set; }
        
        /// <summary>
        /// Gets or sets a human readable privilege description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a privilege description language.
        /// </summary>
        public string DescriptionLanguage { get; set; }

        /// <summary>
        /// Gets or sets a list of privileges aggregated by this one.
        /// </summary>
        public IList<SupportedPrivilege> AggregatedPrivileges { get; set; }
    }
}
