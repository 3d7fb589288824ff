/*
 * An empty marker interface with no base interface.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IParticipationRoleParam
    {
    }
}
