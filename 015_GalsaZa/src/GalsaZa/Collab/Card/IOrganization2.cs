/*
 * Joins IOrganization with card multi-property; it adds no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface IOrganization2 : ICardMultiProperty, IOrganization
    {
    }
}
