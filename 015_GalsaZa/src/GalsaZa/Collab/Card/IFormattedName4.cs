/*
 * Extends IFormattedName3 without adding any members.
 */
namespace GalsaZa.Collab.Card
{
    public interface IFormattedName4 : IFormattedName3, ITextMultiProperty
    {
    }
}
