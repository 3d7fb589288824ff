/*
 * A memberless marker interface with no base interface.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IDelegateesParam
    {
    }
}
