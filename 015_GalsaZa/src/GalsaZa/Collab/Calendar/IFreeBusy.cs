/*
 * A free/busy component, an IComponent with no extra members.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IFreeBusy : IComponent
    {
    }
}
