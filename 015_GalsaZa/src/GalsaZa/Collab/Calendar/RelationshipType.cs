/*
 * Defines the relationship kinds PARENT (1), CHILD (2) and SIBLING (3) as ExtendibleEnum values.
 * Each static property returns a new instance, and the public constructor maps an empty name to
 * PARENT.
 */
using System.ComponentModel;

namespace GalsaZa.Collab.Calendar
{
    /// <summary>
    /// Relationship type of a related component.
    /// </summary>
    public class RelationshipType : ExtendibleEnum
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RelationshipType() : base() { }

        /// <summary>
        /// Only an exactly empty name is replaced; null passes to the base unchanged, and an
        /// omitted number becomes -1.
        /// </summary>
        public RelationshipType(string name, int number = -1)
            : base(name != string.Empty ? name : Parent.Name, number)
        {
        }

        [Values("PARENT", 1)]
        public static RelationshipType Parent
        {
            get { return new RelationshipType("PARENT", 1); }
        }

        [Values("CHILD", 2)]
        public static RelationshipType Child
        {
            get { return new RelationshipType("CHILD", 2); }
        }

        [Values("SIBLING", 3)]
        public static RelationshipType Sibling
        {
            get { return new RelationshipType("SIBLING", 3); }
        }
    }
}
