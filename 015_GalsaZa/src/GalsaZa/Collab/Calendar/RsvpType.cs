/*
 * Defines the reply-expected values TRUE (1) and FALSE (0) as ExtendibleEnum values, each static
 * property building a new instance. The public constructor maps an empty name to FALSE and
 * defaults number to -1.
 */
using System.ComponentModel;

namespace GalsaZa.Collab.Calendar
{
    /// <summary>
    /// Specifies whether a reply is expected.
    /// </summary>
    public class RsvpType : ExtendibleEnum
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RsvpType() : base() { }

        public RsvpType(string name, int number = -1)
            : base(name != string.Empty ? name : False.Name, number)
        {
        }

        [Values("TRUE", 1)]
        public static RsvpType True
        {
            get { return new RsvpType("TRUE", 1); }
        }

        [Values("FALSE", 0)]
        public static RsvpType False
        {
            get { return new RsvpType("FALSE", 0); }
        }
    }
}
