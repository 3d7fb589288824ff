/*
 * Joins INote with text multi-property, giving Text and Language.
 */
namespace GalsaZa.Collab.Card
{
    public interface INote2 : INote, ITextMultiProperty
    {
    }
}
