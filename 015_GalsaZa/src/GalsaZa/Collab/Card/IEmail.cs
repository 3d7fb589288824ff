/*
 * An email property declaring nothing beyond IProperty.
 */
namespace GalsaZa.Collab.Card
{
    public interface IEmail : IProperty
    {
    }
}
