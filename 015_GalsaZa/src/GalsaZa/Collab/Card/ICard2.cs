/*
 * A card object with a settable Version text property.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICard2 : ICollabObject
    {
        ITextProperty Version { get; set; }
    }
}
