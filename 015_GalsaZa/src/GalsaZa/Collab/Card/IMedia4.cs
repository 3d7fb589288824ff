/*
 * Top of the IMedia2, IMedia3, IMedia4 chain; it adds no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface IMedia4 : IMedia3, IMediaMultiProperty
    {
    }
}
