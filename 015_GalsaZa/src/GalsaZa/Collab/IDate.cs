/*
 * Property whose value is a Date, that is, a DateTime plus flags for the parts given.
 */
namespace GalsaZa.Collab
{
    public interface IDate : IProperty
    {
        Date Value { get; set; }
    }
}
