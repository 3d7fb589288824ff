/*
 * Joins IEmail and ITextMultiProperty and adds no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface IEmail2 : IEmail, ITextMultiProperty
    {
    }
}
