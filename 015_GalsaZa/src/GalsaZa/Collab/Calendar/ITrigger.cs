/*
 * A trigger property adding nothing beyond IProperty.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface ITrigger : IProperty
    {
    }
}
