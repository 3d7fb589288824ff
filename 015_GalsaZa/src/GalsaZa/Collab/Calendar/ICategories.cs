/*
 * A calendar categories property; nothing is added beyond IProperty.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface ICategories : IProperty
    {
    }
}
