using System.ComponentModel;


namespace GalsaZa.Collab.Card
{
    /// <summary>
    /// Indicates different levels of domain knowledge.
    /// </summary>
    /// <remarks>This is used with the "EXPERTISE" property.</remarks>
    public class ExpertiseLevelType : ExtendibleEnum
    {
        #region Constructor

        /// <summary>
        /// @nodoc
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExpertiseLevelType()
        {
        }

        /// <summary>
        /// Unlike the address and e-mail types, these numbers run 1, 2, 3 as an ordinal level, so
        /// they must not be combined as flags.
        /// </summary>
        public ExpertiseLevelType(string name, int number = -1) : base(name, number) { }
        #endregion

        /// <summary>
        /// Refers to a beginner domain knowledge level.
        /// </summary>
        [Values("BEGINNER", 1)]
        public static ExpertiseLevelType Beginner
        {
            get { return new ExpertiseLevelType("BEGINNER", 1); }
        }

        /// <summary>
        /// Refers to a average domain knowledge level.
        /// </summary>
        [Values("AVERAGE", 2)]
        public static ExpertiseLevelType Average
        {
            get { return new ExpertiseLevelType("AVERAGE", 2); }
        }

        /// <summary>
        /// Refers to an expert domain knowledge level.
        /// </summary>
        [Values("EXPERT", 3)]
        public static ExpertiseLevelType Expert
        {
            get { return new ExpertiseLevelType("EXPERT", 3); }
        }
    }
}
