/*
 * A marker interface without members or a base.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IRsvpParam
    {
    }
}
