/*
 * Plain IProperty subtype, separate from the Card media interfaces.
 */
namespace GalsaZa.Collab
{
    public interface IMedia : IProperty
    {
    }
}
