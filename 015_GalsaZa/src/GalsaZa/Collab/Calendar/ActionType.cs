/*
 * Action values built on ExtendibleEnum. Four known names each carry a Values attribute and a
 * number, and the public constructor allows other names.
 */
using System.ComponentModel;

namespace GalsaZa.Collab.Calendar
{
    /// <summary>
    /// Action value of a calendar component.
    /// </summary>
    public class ActionType : ExtendibleEnum
    {
        /// <summary>
        /// Hidden from IntelliSense; callers should use the named constructor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ActionType() : base() { }

        /// <summary>
        /// When no number is given it defaults to -1, which applies to names outside the four
        /// listed.
        /// </summary>
        public ActionType(string name, int number = -1)
            : base(name, number)
        {
        }

        [Values("AUDIO", 1)]
        public static ActionType Audio
        {
            // Every read builds a new instance, so two reads never return the same reference.
            get { return new ActionType("AUDIO", 1); }
        }

        [Values("DISPLAY", 2)]
        public static ActionType Display
        {
            get { return new ActionType("DISPLAY", 2); }
        }

        [Values("EMAIL", 3)]
        public static ActionType Email
        {
            get { return new ActionType("EMAIL", 3); }
        }

        [Values("PROCEDURE", 4)]
        public static ActionType Procedure
        {
            get { return new ActionType("PROCEDURE", 4); }
        }
    }
}
