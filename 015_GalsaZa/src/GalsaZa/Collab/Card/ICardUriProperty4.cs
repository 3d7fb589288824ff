/*
 * Extends ICardUriProperty3 and declares nothing new.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardUriProperty4 : ICardUriProperty3, ICardMultiProperty
    {
    }
}
