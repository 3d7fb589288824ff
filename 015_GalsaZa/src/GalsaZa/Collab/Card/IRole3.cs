/*
 * Extends IRole2; IRole and ITextMultiProperty are repeated but already inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface IRole3 : IRole2, IRole, ITextMultiProperty
    {
    }
}
