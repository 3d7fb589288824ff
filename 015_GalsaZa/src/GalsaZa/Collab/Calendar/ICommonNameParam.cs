/*
 * An empty marker interface; it declares no members.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface ICommonNameParam
    {
    }
}
