/*
 * Extends ICardUriProperty and adds no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardUriProperty2 : ICardMultiProperty, ICardUriProperty
    {
    }
}
