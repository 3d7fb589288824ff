/*
 * A to-do component built on IEventBase, with no members of its own.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IToDo : IEventBase
    {
    }
}
