/*
 * Joins ITitle with text multi-property, giving Text and Language.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITitle2 : ITextMultiProperty, ITitle
    {
    }
}
