/*
 * A rule checked against a string value within a given component.
 */
namespace CalendarValues
{
    internal interface ValidationRule
    {
        void Validate(GalsaZa.Collab.IComponent component, string value);
    }
}
