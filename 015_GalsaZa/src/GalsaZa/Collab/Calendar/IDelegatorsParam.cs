/*
 * A marker interface that declares no members at all.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IDelegatorsParam
    {
    }
}
