/*
 * A card multi-property that declares no members of its own.
 */
namespace GalsaZa.Collab.Card
{
    public interface IExpertise4 : ICardMultiProperty
    {
    }
}
