namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// Defines a calendar component type.
    /// </summary>
    public enum CalendarComponentType
    {
        /// <summary>
        /// Event.
        /// </summary>
        VEVENT = 0,

        /// <summary>
        /// To-do.
        /// </summary>
        VTODO = 1
    }
}
