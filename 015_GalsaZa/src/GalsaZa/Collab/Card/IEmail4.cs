/*
 * Extends IEmail3 and is typed by EmailType through ITypedProperty.
 */
namespace GalsaZa.Collab.Card
{
    public interface IEmail4 : IEmail3, ITextMultiProperty, ITypedProperty<EmailType>
    {
    }
}
