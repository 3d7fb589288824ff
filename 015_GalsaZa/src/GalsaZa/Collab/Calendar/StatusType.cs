/*
 * Defines the component status values TENTATIVE through FINAL, numbered 1 to 8, as ExtendibleEnum
 * values, each static property returning a new instance. Unlike RelationshipType and RsvpType, the
 * public constructor passes the name through unchanged, so an empty name gets no default.
 */
using System.ComponentModel;

namespace GalsaZa.Collab.Calendar
{
    /// <summary>
    /// Status of a calendar component.
    /// </summary>
    public class StatusType : ExtendibleEnum
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public StatusType() : base() { }

        /// <summary>
        /// An omitted number becomes -1, so new StatusType("X-CUSTOM") carries -1 rather than a
        /// number from the 1 to 8 range.
        /// </summary>
        public StatusType(string name, int number = -1)
            : base(name, number)
        {
        }

        [Values("TENTATIVE", 1)]
        public static StatusType Tentative
        {
            get { return new StatusType("TENTATIVE", 1); }
        }

        [Values("CONFIRMED", 2)]
        public static StatusType Confirmed
        {
            get { return new StatusType("CONFIRMED", 2); }
        }

        [Values("CANCELLED", 3)]
        public static StatusType Cancelled
        {
            get { return new StatusType("CANCELLED", 3); }
        }

        /// <summary>
        /// The stored name keeps its hyphen, as in NEEDS-ACTION and IN-PROCESS, while the C#
        /// property name drops it.
        /// </summary>
        [Values("NEEDS-ACTION", 4)]
        public static StatusType NeedsAction
        {
            get { return new StatusType("NEEDS-ACTION", 4); }
        }

        [Values("COMPLETED", 5)]
        public static StatusType Completed
        {
            get { return new StatusType("COMPLETED", 5); }
        }

        [Values("IN-PROCESS", 6)]
        public static StatusType InProcess
        {
            get { return new StatusType("IN-PROCESS", 6); }
        }

        [Values("DRAFT", 7)]
        public static StatusType Draft
        {
            get { return new StatusType("DRAFT", 7); }
        }

        [Values("FINAL", 8)]
        public static StatusType Final
        {
            get { return new StatusType("FINAL", 8); }
        }
    }
}
