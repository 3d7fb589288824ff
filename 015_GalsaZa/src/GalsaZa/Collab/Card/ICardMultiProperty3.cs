/*
 * Extends ICardMultiProperty2; it declares no members of its own.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardMultiProperty3 : ICardMultiProperty2, ICardMultiProperty
    {
    }
}
