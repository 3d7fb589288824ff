/*
 * Joins INickname with card multi-property, without adding members.
 */
namespace GalsaZa.Collab.Card
{
    public interface INickname3 : ICardMultiProperty, INickname
    {
    }
}
