/*
 * An event component: an IEventBase that adds no members.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IEvent : IEventBase
    {
    }
}
