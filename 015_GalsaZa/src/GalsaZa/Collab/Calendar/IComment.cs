/*
 * A comment property that declares no members beyond IProperty.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IComment : IProperty
    {
    }
}
