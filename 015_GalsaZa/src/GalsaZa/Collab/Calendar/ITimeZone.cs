/*
 * A time zone component with an id and separate lists of standard and daylight rules.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface ITimeZone : IComponent
    {
        ITextProperty TimeZoneId { get; set; }

        IComponentList<ITimeZoneRule> StandardRules { get; }

        IComponentList<ITimeZoneRule> DaylightRules { get; }
    }
}
