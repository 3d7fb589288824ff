/*
 * The common base of IEvent and IToDo; it inherits Parent from IJournal.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IEventBase : IJournal
    {
    }
}
