/*
 * A value type that names a WebDAV property by local name and namespace. Equality compares both
 * strings, and the hash combines them, so the type works as a dictionary key. Prefix maps four
 * known non-DAV namespaces to fixed prefixes. Static fields supply the CardDAV, CalDAV,
 * calendarserver and DAV: property names listed here.
 */
using System;

namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// Qualified name of a WebDAV property: local name and namespace.
    /// </summary>
    public struct PropertyName : IEquatable<PropertyName>
    {
        /// <summary>
        /// Creates a property name.
        /// </summary>
        /// <param name="name">Local name.</param>
        /// <param name="ns">Namespace.</param>
        public PropertyName(string name, string ns) : this()
        {
            this.Name = name;
            this.Namespace = ns;
        }

        /// <summary>Local name of the property.</summary>
        public string Name { get; private set; }

        /// <summary>Namespace of the property.</summary>
        public string Namespace { get; private set; }

        /// <summary>
        /// Prefix the engine declares for the namespace on multistatus responses; null for DAV:
        /// (bound to "d" by the writer) and for other namespaces.
        /// </summary>
        public string Prefix
        {
            get
            {
                switch (Namespace)
                {
                    case "urn:schemas-microsoft-com:": return "Z";
                    case "urn:ietf:params:xml:ns:caldav": return "C";
                    case "urn:ietf:params:xml:ns:carddav": return "CR";
                    case "http://calendarserver.org/ns/": return "CS";
                    default: return null;
                }
            }
        }

        public static readonly PropertyName ADDRESSBOOK_HOME_SET = new PropertyName("addressbook-home-set", "urn:ietf:params:xml:ns:carddav");
        public static readonly PropertyName ADDRESS_DATA = new PropertyName("address-data", "urn:ietf:params:xml:ns:carddav");
        public static readonly PropertyName ALLOWED_SHARING_MODES = new PropertyName("allowed-sharing-modes", "http://calendarserver.org/ns/");
        public static readonly PropertyName CALENDAR_DATA = new PropertyName("calendar-data", "urn:ietf:params:xml:ns:caldav");
        public static readonly PropertyName CALENDAR_DESCRIPTION = new PropertyName("calendar-description", "urn:ietf:params:xml:ns:caldav");
        public static readonly PropertyName CALENDAR_HOME_SET = new PropertyName("calendar-home-set", "urn:ietf:params:xml:ns:caldav");
        public static readonly PropertyName CALENDAR_MAX_ATTENDESS_PER_INSTANCE = new PropertyName("max-attendees-per-instance", "urn:ietf:params:xml:ns:caldav");
        public static readonly PropertyName CALENDAR_MAX_DATE_TIME = new PropertyName("max-date-time", "urn:ietf:params:xml:ns:caldav");
        public static readonly PropertyName CALENDAR_MAX_INSTANCES = new PropertyName("max-instances", "urn:ietf:params:xml:ns:caldav");
        public static readonly PropertyName CALENDAR_MAX_RESOURCE_SIZE = new PropertyName("max-resource-size", "urn:ietf:params:xml:ns:caldav");
        public static readonly PropertyName CALENDAR_MIN_DATE_TIME = new PropertyName("min-date-time", "urn:ietf:params:xml:ns:caldav");
        public static readonly PropertyName CALENDAR_USER_ADDRESS_SET = new PropertyName("calendar-user-address-set", "urn:ietf:params:xml:ns:caldav");
        public static readonly PropertyName CURRENT_USER_PRINCIPAL = new PropertyName("current-user-principal", "DAV:");
        public static readonly PropertyName INVITE = new PropertyName("invite", "http://calendarserver.org/ns/");
        /// <summary>
        /// Local names keep their exact case, such as "URL" here, because equality is
        /// case-sensitive.
        /// </summary>
        public static readonly PropertyName SCHEDULE_INBOX_URL = new PropertyName("schedule-inbox-URL", "urn:ietf:params:xml:ns:caldav");
        public static readonly PropertyName SCHEDULE_OUTBOX_URL = new PropertyName("schedule-outbox-URL", "urn:ietf:params:xml:ns:caldav");
        public static readonly PropertyName SUPPORTED_CALENDAR_COMPONENT_SET = new PropertyName("supported-calendar-component-set", "urn:ietf:params:xml:ns:caldav");

        public bool Equals(PropertyName other)
        {
            // String == is an ordinal comparison. Two default instances are equal because their
            // null parts compare equal.
            return Name == other.Name && Namespace == other.Namespace;
        }

        public override bool Equals(object obj)
        {
            // A boxed value of another type, or null, is never equal.
            return obj is PropertyName && Equals((PropertyName)obj);
        }

        public override int GetHashCode()
        {
            // Null parts are hashed as empty strings, so a default instance does not throw.
            // Because XOR is symmetric, ("a","b") and ("b","a") hash alike but are not equal, and
            // a name equal to its namespace hashes to 0.
            return (Name ?? string.Empty).GetHashCode() ^ (Namespace ?? string.Empty).GetHashCode();
        }
    }
}
