/*
 * Extends IRole3 with no members; ITextMultiProperty comes through IRole3 anyway.
 */
namespace GalsaZa.Collab.Card
{
    public interface IRole4 : IRole3, ITextMultiProperty
    {
    }
}
