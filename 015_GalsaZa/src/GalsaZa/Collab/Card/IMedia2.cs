/*
 * Media multi-property subtype, so it carries Base64Data and MediaType strings.
 */
namespace GalsaZa.Collab.Card
{
    public interface IMedia2 : IMediaMultiProperty
    {
    }
}
