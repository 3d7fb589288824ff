/*
 * Media multi-property subtype, so it carries the Base64Data and MediaType strings.
 */
namespace GalsaZa.Collab.Card
{
    public interface ILogo4 : IMediaMultiProperty
    {
    }
}
