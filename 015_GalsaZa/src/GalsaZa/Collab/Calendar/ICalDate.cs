/*
 * A date property that carries a TimeZoneId alongside the members of IDate.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface ICalDate : IDate, IProperty
    {
        string TimeZoneId { get; set; }
    }
}
