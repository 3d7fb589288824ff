using System.ComponentModel;

namespace GalsaZa.Collab.Calendar
{
    /// <summary>
    /// Specifies whether a trigger is related to the start or the end.
    /// </summary>
    public class RelatedType : ExtendibleEnum
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RelatedType() : base() { }

        /// <summary>
        /// An empty name defaults to START. The Start getter passes a non-empty name, so building
        /// it does not recurse.
        /// </summary>
        public RelatedType(string name, int number = -1)
            : base(name != string.Empty ? name : Start.Name, number)
        {
        }

        [Values("START", 1)]
        public static RelatedType Start
        {
            get { return new RelatedType("START", 1); }
        }

        /// <summary>
        /// END is the only other built-in value.
        /// </summary>
        [Values("END", 2)]
        public static RelatedType End
        {
            get { return new RelatedType("END", 2); }
        }
    }
}
