/*
 * Combines IAddress with ICardMultiProperty and adds no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface IAddress2 : IAddress, ICardMultiProperty
    {
    }
}
