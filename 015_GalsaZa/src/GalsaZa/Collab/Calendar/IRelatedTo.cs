/*
 * A related-to property that declares nothing beyond IProperty.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IRelatedTo : IProperty
    {
    }
}
