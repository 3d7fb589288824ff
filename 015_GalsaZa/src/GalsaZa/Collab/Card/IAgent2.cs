/*
 * A text multi-property that can also hold a nested ICard2 in Card.
 */
namespace GalsaZa.Collab.Card
{
    public interface IAgent2 : ITextMultiProperty
    {
        ICard2 Card { get; set; }
    }
}
