/*
 * An empty marker interface without a base.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardPropertyIndexParam
    {
    }
}
