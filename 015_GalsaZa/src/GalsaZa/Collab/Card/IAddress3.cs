/*
 * Extends IAddress2; naming IAddress and ICardMultiProperty again adds nothing.
 */
namespace GalsaZa.Collab.Card
{
    public interface IAddress3 : IAddress2, IAddress, ICardMultiProperty
    {
    }
}
