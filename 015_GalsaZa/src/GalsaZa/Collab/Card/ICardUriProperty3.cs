/*
 * Extends ICardUriProperty2; the other bases listed are already inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardUriProperty3 : ICardUriProperty2, ICardMultiProperty, ICardUriProperty
    {
    }
}
