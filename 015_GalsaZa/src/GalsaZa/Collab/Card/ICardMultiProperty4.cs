/*
 * Adds PreferenceLevel, a uint? that may be null, to ICardMultiProperty3.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardMultiProperty4 : ICardMultiProperty3, ICardMultiProperty
    {
        uint? PreferenceLevel { get; set; }
    }
}
