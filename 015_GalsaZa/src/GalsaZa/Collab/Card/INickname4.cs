/*
 * Extends INickname3; ICardMultiProperty is repeated but already inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface INickname4 : INickname3, ICardMultiProperty
    {
    }
}
