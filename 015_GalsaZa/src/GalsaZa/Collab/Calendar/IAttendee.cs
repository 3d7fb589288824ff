/*
 * An attendee property, adding nothing beyond IProperty.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IAttendee : IProperty
    {
    }
}
