/*
 * Collects string constants for the local names of versioning properties and XML elements. They
 * are split into property names and element names so that request and response code share one
 * spelling; nothing here holds state or behaviour.
 */
namespace GalsaZa.WebDAV.Server.Impl
{
    /// <summary>
    /// Class representing WebDAV delta-v specification
    /// </summary>
    internal class Deltav
    {
        /// <summary>
        /// Property names of the version history resource
        /// </summary>
        internal class PropertyNames
        {
            /// <summary>
            /// Properties a version-controlled resource reports, including its auto-version mode,
            /// its checked-in or checked-out state and the method and report sets it supports.
            /// </summary>
            internal const string AUTO_VERSION = "auto-version";
            internal const string CHECKED_IN = "checked-in";
            internal const string CHECKED_OUT = "checked-out";
            internal const string COMMENT = "comment";
            internal const string CREATOR_DISPLAYNAME = "creator-displayname";
            internal const string SUPPORTED_LIVE_PROPERTY_SET = "supported-live-property-set";
            internal const string SUPPORTED_METHOD_SET = "supported-method-set";
            internal const string SUPPORTED_REPORT_SET = "supported-report-set";
            internal const string VERSION_NAME = "version-name";

            /// <summary>
            /// Properties that link versions to each other and to their history: predecessors,
            /// successors, outstanding checkouts, the full version set and the root version.
            /// </summary>
            internal const string PREDECESSOR_SET = "predecessor-set";
            internal const string SUCCESSOR_SET = "successor-set";
            internal const string CHECKOUT_SET = "checkout-set";
            internal const string VERSION_SET = "version-set";
            internal const string ROOT_VERSION = "root-version";
            internal const string VERSION_HISTORY = "version-history";
        }

        /// <summary>
        /// Xml elements for version history properties
        /// </summary>
        internal class XmlElements
        {

            /// <summary>
            /// Values for the auto-version property, one per checkout and checkin policy.
            /// </summary>
            internal const string CHECKOUT_CHECKIN = "checkout-checkin";
            internal const string CHECKOUT_UNLOCKED_CHECKIN = "checkout-unlocked-checkin";
            internal const string CHECKOUT = "checkout";
            internal const string LOCKED_CHECKOUT = "locked-checkout";
            /// <summary>
            /// Child elements used inside the supported-live-property-set, supported-method-set and
            /// supported-report-set properties, one element per listed item.
            /// </summary>
            internal const string SUPPORTED_LIVE_PROPERTY = "supported-live-property";
            internal const string SUPPORTED_METHOD = "supported-method";
            internal const string SUPPORTED_REPORT = "supported-report";
            /// <summary>
            /// Name of the report that returns a resource's version tree.
            /// </summary>
            internal const string VERSION_TREE = "version-tree";
        }
    }
}
