namespace GalsaZa.WebDAV.Server.CalDav
{   
    /// <summary>
    /// Allows clients to access, store and share calendaring and scheduling information using RFC5545 iCalendar 
    /// format.
    /// </summary>
    /// <remarks>
    /// <para>The Calendaring and Scheduling Extensions to WebDAV (CalDAV) specification defines extensions to the WebDAV protocol to allow clients to perform 
    /// the following:
    /// </para>
    /// <list type="bullet">
    /// <item>Write access to calendar data</item>
    /// <item>Reports on calendar data</item>
    /// <item>Creation of calendar collections</item>
    /// <item>Mechanism for clients to discover calendars and free-busy collections present in the WebDAV server.</item>
    /// </list>
    /// </remarks>
    /// <title>CalDAV</title>
    /// <topicOrder>20</topicOrder>
    /// <prefix>CL</prefix>
    class NamespaceDoc
    {        
    }
}
