/*
 * Extends IOrganization3; ICardMultiProperty is repeated but already inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface IOrganization4 : IOrganization3, ICardMultiProperty
    {
    }
}
