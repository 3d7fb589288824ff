/*
 * A card URI property: an ICardMultiProperty with no extra members.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardUriProperty : ICardMultiProperty
    {
    }
}
