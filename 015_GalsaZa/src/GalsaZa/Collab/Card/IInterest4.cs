/*
 * Card multi-property subtype declaring no members beyond its base.
 */
namespace GalsaZa.Collab.Card
{
    public interface IInterest4 : ICardMultiProperty
    {
    }
}
