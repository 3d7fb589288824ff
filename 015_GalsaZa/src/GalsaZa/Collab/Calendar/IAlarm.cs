/*
 * An alarm component is an IComponent that declares no members of its own.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IAlarm : IComponent
    {
    }
}
