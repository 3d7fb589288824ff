/*
 * Extends IFormattedName2 and declares no new members.
 */
namespace GalsaZa.Collab.Card
{
    public interface IFormattedName3 : IFormattedName2, IFormattedName, ITextMultiProperty
    {
    }
}
