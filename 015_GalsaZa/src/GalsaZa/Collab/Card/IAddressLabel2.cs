/*
 * Joins IAddressLabel with ITextMultiProperty and adds no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface IAddressLabel2 : IAddressLabel, ITextMultiProperty
    {
    }
}
