/*
 * A card URI property that also exposes an ICard3 through Card.
 */
namespace GalsaZa.Collab.Card
{
    public interface IAgent3 : ICardUriProperty, IUriProperty, ITextProperty, IProperty, ICardMultiProperty, ITextMultiProperty
    {
        ICard3 Card { get; set; }
    }
}
