/*
 * Media multi-property subtype, so it carries Base64Data and MediaType.
 */
namespace GalsaZa.Collab.Card
{
    public interface ISound4 : IMediaMultiProperty
    {
    }
}
