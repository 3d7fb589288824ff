/*
 * Extends ITimeZone3 with no members; ITextMultiProperty is already inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITimeZone4 : ITimeZone3, ITextMultiProperty
    {
    }
}
