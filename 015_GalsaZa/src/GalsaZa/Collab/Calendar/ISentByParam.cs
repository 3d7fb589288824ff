/*
 * An empty marker interface declaring no members.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface ISentByParam
    {
    }
}
