/*
 * A request status property with no members of its own.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IRequestStatus : IProperty
    {
    }
}
