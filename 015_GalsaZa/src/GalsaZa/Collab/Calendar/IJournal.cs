/*
 * A journal component and the base of IEventBase; it adds a settable Parent.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IJournal : IComponent
    {
        IComponent Parent { get; set; }
    }
}
