/*
 * Extends IOrganization2; both other listed bases are already inherited through it.
 */
namespace GalsaZa.Collab.Card
{
    public interface IOrganization3 : IOrganization2, ICardMultiProperty, IOrganization
    {
    }
}
