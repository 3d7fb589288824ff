using System.ComponentModel;

namespace GalsaZa.Collab.Calendar
{
    /// <summary>
    /// Calendar user type.
    /// </summary>
    public class CalendarUserType : ExtendibleEnum
    {
        /// <summary>
        /// This constructor is needed for generic constructs to work. 
        /// You do not need to call it directly.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CalendarUserType() : base() { }

        /// <summary>
        /// Creates a new calendar user type. Empty name defaults to individual.
        /// </summary>
        /// <param name="name">Name of the newly created type.</param>
        /// <param name="number">Number of the type.</param>
        public CalendarUserType(string name, int number)
            : base(name != string.Empty ? name : Individual.Name, number)
        {
        }

        /// <summary>
        /// Individual is also the fallback name the constructor uses when it receives an empty
        /// string.
        /// </summary>
        [Values("INDIVIDUAL", 1)]
        public static CalendarUserType Individual
        {
            // This getter passes a non-empty name, so the constructor never has to fall back to
            // Individual while building Individual itself.
            get { return new CalendarUserType("INDIVIDUAL", 1); }
        }

        [Values("GROUP", 2)]
        public static CalendarUserType Group
        {
            get { return new CalendarUserType("GROUP", 2); }
        }

        [Values("RESOURCE", 3)]
        public static CalendarUserType Resource
        {
            get { return new CalendarUserType("RESOURCE", 3); }
        }

        [Values("ROOM", 4)]
        public static CalendarUserType Room
        {
            get { return new CalendarUserType("ROOM", 4); }
        }

        /// <summary>
        /// Unknown is a named value with number 5. It is not the default, because an empty name
        /// becomes Individual.
        /// </summary>
        [Values("UNKNOWN", 5)]
        public static CalendarUserType Unknown
        {
            get { return new CalendarUserType("UNKNOWN", 5); }
        }
    }
}
