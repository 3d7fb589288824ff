/*
 * An address property holding a Uri plus CommonName, SentBy, Dir and Language, all settable
 * strings.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface ICalAddress : IProperty
    {
        string Uri { get; set; }

        string CommonName { get; set; }

        string SentBy { get; set; }

        string Dir { get; set; }

        string Language { get; set; }
    }
}
