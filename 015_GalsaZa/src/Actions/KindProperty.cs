namespace Actions {
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
    /// <summary>
    /// Implements Kind VCard property.<br/>
	/// See RFC 6350, Section http://tools.ietf.org/html/rfc6350#section-6.1.4
    /// </summary>
    internal class KindProperty : ExtendedPropertyBase<ExtendibleEnum>, IKind4 {
        protected KindProperty(IRawProperty rp) : base(rp) {
        }
        /// <summary>
        /// Returns null for a null raw property; otherwise the new property is attached to the
        /// container.
        /// </summary>
        public new static KindProperty CreateWithContainer(IRawProperty rp, IComponent comp) {
            if (rp == null)
                return null;
            KindProperty out1 = new KindProperty(rp);
            ((CalendarModel.TypedPropertyBase<ExtendibleEnum>)out1).SetContainer(comp);
            return out1;
        }
        /// <summary>
        /// Gets a property text.
        /// </summary>
        public string GetTextValue() {
            return GetRawProperty().RawValue;
        }
        /// <summary>
        /// Sets a property text.
        /// </summary>
        public void SetTextValue(string value) {
            // Null removes the property; any other text is passed through the kind type and its
            // name stored.
            if ((object) value == null)
                Remove();
            else
                GetRawProperty().RawValue = new GalsaZa.Collab.Card.KindsType4(value, -1).Name;
        }
        /// <summary>
        /// Gets the value of the property.
        /// </summary>
        public GalsaZa.Collab.Card.KindsType4 GetKind() {
            // The number -1 is passed with whatever raw text is stored, so the result is built
            // from that text alone.
            return new GalsaZa.Collab.Card.KindsType4(GetRawProperty().RawValue, -1);
        }
        /// <summary>
        /// Sets the value of the property.
        /// </summary>
        public void SetKind(GalsaZa.Collab.Card.KindsType4 value) {
            // A null kind clears the value to an empty string instead of removing the property.
            GetRawProperty().RawValue = (ExtendibleEnum) value != null ? value.Name : string.Empty;
        }
    }
}
