/*
 * A card property that carries a settable IsPrefered flag.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardMultiProperty : IProperty
    {
        bool IsPrefered { get; set; }
    }
}
