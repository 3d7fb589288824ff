/*
 * A typed address property whose SetAddress takes either one string per field or an array per
 * field, together with the address types.
 */
namespace GalsaZa.Collab.Card
{
    public interface IAddress : ITypedProperty<AddressType>, IProperty, ICardMultiProperty
    {
        void SetAddress(string street, string locality, string region, string postalCode, string country, AddressType[] types);

        void SetAddress(string[] poBoxes, string[] appartmentNumbers, string[] streets, string[] localities, string[] regions, string[] postalCodes, string[] countries, AddressType[] types);
    }
}
