/*
 * A marker interface that declares no members.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IParticipationStatusParam
    {
    }
}
