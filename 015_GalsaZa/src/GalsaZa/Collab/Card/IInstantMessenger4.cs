/*
 * Extends IInstantMessenger3; listing ITextMultiProperty again adds nothing, since it is already
 * inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface IInstantMessenger4 : IInstantMessenger3, ITextMultiProperty
    {
    }
}
