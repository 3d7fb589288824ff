/*
 * Extends IEmail2; its other bases are already inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface IEmail3 : IEmail2, IEmail, ITextMultiProperty
    {
    }
}
