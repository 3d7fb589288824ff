/*
 * Text multi-property subtype, so it has Text and Language.
 */
namespace GalsaZa.Collab.Card
{
    public interface IRelated4 : ITextMultiProperty
    {
    }
}
