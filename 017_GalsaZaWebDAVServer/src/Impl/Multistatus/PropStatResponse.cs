using System.Collections.Generic;

namespace GalsaZa.WebDAV.Server.Impl.Multistatus
{
    /// <summary>
    /// Represents a response to a WebDAV method related to an items properties.
    /// </summary>
    class PropStatResponse : ResponseBase
    {
        /// <summary>
        /// The list is exposed through PropStats for in-place appends while grouping.
        /// </summary>
        private readonly List<PropStat> propStats = new List<PropStat>();


        /// <summary>
        /// Initializes a new instance of PropStatResponse.
        /// </summary>
        /// <param name="itemPath">The path of the item.</param>
        /// <param name="propStats">The list of property groups.</param>
        /// <param name="description">Description of the response</param>
        public PropStatResponse(string itemPath, IEnumerable<PropStat> propStats, string description) : base(itemPath, description)
        {
            ArgumentUtil.CheckArgumentNotNull(propStats, "propStats");

            this.propStats.AddRange(propStats);
        }


        /// <summary>
        /// Gets the list of property goups.
        /// </summary>
        public IList<PropStat> PropStats
        {
            get { return propStats; }
        }
    }
}
