/*
 * Extends IAddressLabel2; its other base interfaces are already inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface IAddressLabel3 : IAddressLabel2, IAddressLabel, ITextMultiProperty
    {
    }
}
