/*
 * Extends IMedia2 with no new members; IMediaMultiProperty is repeated but already inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface IMedia3 : IMedia2, IMediaMultiProperty
    {
    }
}
