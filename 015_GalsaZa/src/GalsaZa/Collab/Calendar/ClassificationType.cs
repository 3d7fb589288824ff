/*
 * Classification values built on ExtendibleEnum: PUBLIC, PRIVATE and CONFIDENTIAL, numbered 1 to
 * 3, and the constructor accepts other names.
 */
using System.ComponentModel;

namespace GalsaZa.Collab.Calendar
{
    /// <summary>
    /// Classification value of a calendar component.
    /// </summary>
    public class ClassificationType : ExtendibleEnum
    {
        /// <summary>
        /// Hidden from IntelliSense; the named constructor is the one to call.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ClassificationType() : base() { }

        /// <summary>
        /// number defaults to -1 for classifications outside the three listed.
        /// </summary>
        public ClassificationType(string name, int number = -1)
            : base(name, number)
        {
        }

        [Values("PUBLIC", 1)]
        public static ClassificationType Public
        {
            // Every read returns a new instance, not a shared one.
            get { return new ClassificationType("PUBLIC", 1); }
        }

        [Values("PRIVATE", 2)]
        public static ClassificationType Private
        {
            get { return new ClassificationType("PRIVATE", 2); }
        }

        [Values("CONFIDENTIAL", 3)]
        public static ClassificationType Confidential
        {
            get { return new ClassificationType("CONFIDENTIAL", 3); }
        }
    }
}
