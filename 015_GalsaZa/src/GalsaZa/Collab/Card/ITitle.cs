/*
 * Plain IProperty subtype at the root of the ITitle2 to ITitle4 chain.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITitle : IProperty
    {
    }
}
