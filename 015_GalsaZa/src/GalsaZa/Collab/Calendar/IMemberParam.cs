/*
 * A member marker interface with no members declared.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IMemberParam
    {
    }
}
