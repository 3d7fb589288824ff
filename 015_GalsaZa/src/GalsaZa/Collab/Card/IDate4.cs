/*
 * A property with a settable Date Value; unlike IDate2 and IDate3, it does not extend IDate.
 */
namespace GalsaZa.Collab.Card
{
    public interface IDate4 : IProperty
    {
        Date Value { get; set; }
    }
}
