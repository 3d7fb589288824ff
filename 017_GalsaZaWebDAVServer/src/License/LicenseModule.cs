using System.ComponentModel;

namespace GalsaZa.WebDAV.Server.License
{
    /// <summary>
    /// WebDAV SDK license modules.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum LicenseModule
    {
        /// <summary>
        /// Calendar 1.0 (based on WebDAV 1.0) module.
        /// </summary>
        CalDAV = 1,

        /// <summary>
        /// CardDAV module.
        /// </summary>
        CardDAV = 2,

        /// <summary>
        /// iCalendar module.
        /// </summary>
        iCalendar = 3,

        /// <summary>
        /// vCard module.
        /// </summary>
        vCard = 4,

        /// <summary>
        /// Class 1 module.
        /// </summary>
        Class1 = 5,

        /// <summary>
        /// Class 2 module.
        /// </summary>
        Class2 = 6,

        /// <summary>
        /// Google file system support.
        /// </summary>
        GSuite = 7,
    }
}
