/*
 * An address label property with no members beyond IProperty.
 */
namespace GalsaZa.Collab.Card
{
    public interface IAddressLabel : IProperty
    {
    }
}
