/*
 * Card multi-property subtype that adds nothing to its base.
 */
namespace GalsaZa.Collab.Card
{
    public interface IMember4 : ICardMultiProperty
    {
    }
}
