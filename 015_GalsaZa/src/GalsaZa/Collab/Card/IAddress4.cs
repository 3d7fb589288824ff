/*
 * Extends IAddress3 with the strings Label, Geo and Timezone.
 */
namespace GalsaZa.Collab.Card
{
    public interface IAddress4 : IAddress3, ICardMultiProperty
    {
        string Label { get; set; }

        string Geo { get; set; }

        string Timezone { get; set; }
    }
}
