/*
 * Plain IProperty subtype at the root of the IRole2 to IRole4 chain.
 */
namespace GalsaZa.Collab.Card
{
    public interface IRole : IProperty
    {
    }
}
