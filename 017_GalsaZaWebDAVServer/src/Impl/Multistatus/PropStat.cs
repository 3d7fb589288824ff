using System;
using System.Collections.Generic;

namespace GalsaZa.WebDAV.Server.Impl.Multistatus
{
    /// <summary>
    /// Represents a group of properties that have the same status.
    /// </summary>
    class PropStat
    {
        private DavException exception;
        /// <summary>
        /// The list is exposed by reference, so MultistatusResponse adds properties to it in place.
        /// </summary>
        private readonly List<PropertyValue> property = new List<PropertyValue>();


        /// <summary>
        /// Initializes a new instance of PropStat.
        /// </summary>
        /// <param name="property">The list of model to include in this group, if there is an errors the list should contain all but the ones that caused the error.</param>
        public PropStat(IEnumerable<PropertyValue> property)
        {
            // This overload keeps no exception, so the group reads as successful, and a null
            // sequence fails inside AddRange.
            this.property.AddRange(property);
        }

        /// <summary>
        /// Initializes a new instance of PropStat.
        /// </summary>
        /// <param name="property">The list of model to include in this group, if there is an errors the list should contain all but the ones that caused the error.</param>
        /// <param name="exception">The exception if one occurred.</param>
        public PropStat(IEnumerable<PropertyValue> property, DavException exception)
        {
            ArgumentUtil.CheckArgumentNotNull(property, "property");

            this.property.AddRange(property);
            // A null exception marks the group as successful; MultistatusResponse groups on this
            // value.
            this.exception = exception;
        }


        /// <summary>
        /// Gets the list of properties of this group.
        /// </summary>
        public IList<PropertyValue> Properties { get { return property; } }

        /// <summary>
        /// Gets the exception that occurred.
        /// </summary>
        public DavException Exception { get { return exception; } }
    }
}
