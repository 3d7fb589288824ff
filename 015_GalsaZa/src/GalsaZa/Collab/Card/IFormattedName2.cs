/*
 * Joins IFormattedName and ITextMultiProperty and adds nothing.
 */
namespace GalsaZa.Collab.Card
{
    public interface IFormattedName2 : IFormattedName, ITextMultiProperty
    {
    }
}
