/*
 * Five gender values, with None and Unknown as separate members.
 */
namespace GalsaZa.Collab.Card
{
    public enum Gender
    {
        Male,
        Female,
        Other,
        None,
        Unknown
    }
}
