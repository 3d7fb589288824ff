/*
 * Plain IProperty subtype at the root of the INote2 to INote4 chain.
 */
namespace GalsaZa.Collab.Card
{
    public interface INote : IProperty
    {
    }
}
