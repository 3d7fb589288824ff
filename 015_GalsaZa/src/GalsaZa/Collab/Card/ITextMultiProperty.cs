/*
 * Card multi-property with Text from ITextProperty plus a settable Language string.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITextMultiProperty : ICardMultiProperty, ITextProperty
    {
        string Language { get; set; }
    }
}
