/*
 * Plain IProperty subtype at the root of the IOrganization2 to IOrganization4 chain.
 */
namespace GalsaZa.Collab.Card
{
    public interface IOrganization : IProperty
    {
    }
}
