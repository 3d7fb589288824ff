/*
 * An empty marker interface without members.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IUserTypeParam
    {
    }
}
