namespace Attendees {
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
    /// <summary>
    /// Implements Nickname and Categories RFC 6350 vCard properties.<br />
    /// See RFC 6350, Section https://tools.ietf.org/html/rfc6350#section-6.2.3
    /// </summary>
    internal class CategoriesProperty : CalendarModel.ParameterTypePropertyBase<ExtendibleEnum>, INickname3, ICategories3 {
        /// <summary>
        /// One class serves both nickname and categories, since both are plain comma lists.
        /// </summary>
        protected CategoriesProperty(IRawProperty rp) : base(rp) {
        }
        public static CategoriesProperty Create2(IRawProperty rp) {
            return new CategoriesProperty(rp);
        }
        /// <summary>
        /// Gets the list values.
        /// </summary>
        public string[] GetCategories() {
            // Returns the raw property's list view; the split and escaping happen there.
            return this.GetRawProperty().ListValue;
        }
        /// <summary>
        /// Sets the list values.
        /// </summary>
        public void SetCategories(string[] value) {
            // Replaces the whole list in one assignment.
            this.GetRawProperty().ListValue = value;
        }
    }
}
