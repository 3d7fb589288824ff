/*
 * Groups the string constants used for sharing: a namespace and a set of XML element names. The
 * nested classes hold only const strings, so they are used as Sharing.XmlElements.SET without any
 * instance, and the constructor does nothing.
 */
using GalsaZa.WebDAV.Server.Extensibility;

namespace GalsaZa.WebDAV.Server.Impl
{
    internal class Sharing
    {

        public Sharing()
        { 
        
        }

        internal class Constants
        {
            /// <summary>
            /// Namespace for Apple CalDAV extensions.
            /// </summary>
            internal const string CalendarServer = "http://calendarserver.org/ns/";
        }

        internal class XmlElements
        {
            internal const string SET = "set";
            internal const string REMOVE = "remove";

            internal const string COMMONNAME = "common-name";
            internal const string SUMMARY = "summary";

            internal const string READ = "read";
            internal const string READWRITE = "read-write";


            internal const string CAN_BE_SHARED = "can-be-shared";
            internal const string CAN_BE_PUBLISHED = "can-be-published";
            internal const string USER = "user";
            internal const string ACCESS = "access";
            internal const string SHARED_OWNER = "shared-owner";
            /// <summary>
            /// Has the same text as WebDav.XmlElements.SHARED, but the two are separate members, so
            /// changing one leaves the other as it is.
            /// </summary>
            internal const string SHARED = "shared";
        }
    }
}
