/*
 * Plain IProperty subtype at the root of the ITelephone2 to ITelephone4 chain.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITelephone : IProperty
    {
    }
}
