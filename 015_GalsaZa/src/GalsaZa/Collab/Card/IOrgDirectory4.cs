/*
 * Card multi-property subtype that declares no members of its own.
 */
namespace GalsaZa.Collab.Card
{
    public interface IOrgDirectory4 : ICardMultiProperty
    {
    }
}
