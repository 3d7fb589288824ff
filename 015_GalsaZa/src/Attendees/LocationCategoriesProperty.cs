namespace Attendees {
    using GalsaZa.Collab;
    using GalsaZa.Collab.Card;
        /// <summary>
    /// Implements Nickname and Categories RFC 6350 vCard properties.<br />
    /// See RFC 6350, Section https://tools.ietf.org/html/rfc6350#section-6.2.3
    /// </summary>
    internal class LocationCategoriesProperty : Actions.ExtendedPropertyBase<LocationType4>, INickname4, ICategories4 {
        /// <summary>
        /// Starts with an empty location type list; nicknames and categories share this class.
        /// </summary>
        protected LocationCategoriesProperty(IRawProperty rp) : base(rp, new LocationType4[0]) {
        }
        public new static LocationCategoriesProperty Create(IRawProperty rp) {
            return new LocationCategoriesProperty(rp);
        }
        /// <summary>
        /// Gets the list values.
        /// </summary>
        public string[] GetCategories() {
            // The list is read straight from the raw property's list view.
            return this.GetRawProperty().ListValue;
        }
        /// <summary>
        /// Sets the list values.
        /// </summary>
        public void SetCategories(string[] value) {
            // Replaces all list items in one assignment.
            this.GetRawProperty().ListValue = value;
        }

        /// <summary>
        /// Left empty; nothing needs setting up for a new list.
        /// </summary>
        public void Init() {
        }
    }
}
