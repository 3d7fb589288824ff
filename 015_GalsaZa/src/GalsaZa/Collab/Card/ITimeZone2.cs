/*
 * Joins ITimeZone with text multi-property, giving Text and Language.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITimeZone2 : ITextMultiProperty, ITimeZone
    {
    }
}
