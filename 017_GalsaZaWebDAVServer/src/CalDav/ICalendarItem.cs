using GalsaZa.WebDAV.Server.Class1;

namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// Marks an item that supports CalDAV.
    /// </summary>
    public interface ICalendarItem : IHierarchyItem
    {
    }

    /// <summary>
    /// A calendar file (event, to-do...).
    /// </summary>
    public interface ICalendarFile : IFile
    {
    }

    /// <summary>
    /// A CalDAV principal.
    /// </summary>
    public interface ICalendarPrincipal : IHierarchyItem
    {
    }

    /// <summary>
    /// A scheduling inbox folder.
    /// </summary>
    public interface IScheduleInboxFolder : IItemCollection
    {
    }

    /// <summary>
    /// A scheduling outbox folder.
    /// </summary>
    public interface IScheduleOutboxFolder : IItemCollection
    {
    }
}
