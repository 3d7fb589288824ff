/*
 * Exposes both the Date Value of IDate4 and the members of ITextProperty.
 */
namespace GalsaZa.Collab.Card
{
    public interface IAnniversary4 : IDate4, ITextProperty
    {
    }
}
