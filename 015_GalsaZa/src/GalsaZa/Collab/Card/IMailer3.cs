/*
 * Extends IMailer2; the repeated ITextMultiProperty base is already inherited through it.
 */
namespace GalsaZa.Collab.Card
{
    public interface IMailer3 : IMailer2, ITextMultiProperty
    {
    }
}
