/*
 * Empty marker interface; it declares no members and derives from nothing.
 */
namespace GalsaZa.Collab
{
    public interface ILanguage
    {
    }
}
