/*
 * Card multi-property whose content is held as two settable strings, Base64Data and MediaType.
 */
namespace GalsaZa.Collab.Card
{
    public interface IMediaMultiProperty : ICardMultiProperty
    {
        string Base64Data { get; set; }

        string MediaType { get; set; }
    }
}
