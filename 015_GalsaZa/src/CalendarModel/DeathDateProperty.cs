namespace CalendarModel {
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
    /// <summary>
    /// Implements Death Date VCard property.<br/>
	/// See RFC 6350, Section http://tools.ietf.org/html/rfc6350#section-6.2.6
    /// </summary>
    internal class DeathDateProperty : Actions.ExtendedPropertyBase<ExtendibleEnum>, IDeathDate4 {
        /// <summary>
        /// Reads and writes the value through a date accessor over the same raw property, so text
        /// and date views always share one stored value.
        /// </summary>
        private CalendarValues.DateValueAccessor csr;
        protected DeathDateProperty(IRawProperty rp) : base(rp) {
            csr = new CalendarValues.DateValueAccessor(rp);
        }
        /// <summary>
        /// Returns null for a null raw property; otherwise the new property is attached to the
        /// given container.
        /// </summary>
        public new static DeathDateProperty CreateWithContainer(IRawProperty prop, IComponent comp) {
            if (prop == null)
                return null;
            DeathDateProperty out1 = new DeathDateProperty(prop);
            ((TypedPropertyBase<ExtendibleEnum>)out1).SetContainer(comp);
            return out1;
        }
        /// <summary>
        /// Gets a value of the property.
        /// </summary>
        public Date GetDate() {
            return csr.GetDate();
        }
        /// <summary>
        /// Sets a value of the property.
        /// </summary>
        public void SetDate(Date value) {
            csr.SetDate(value);
        }
        /// <summary>
        /// Gets a property text.
        /// </summary>
        public string GetTextValue() {
            return csr.GetText();
        }
        /// <summary>
        /// Sets a property text.
        /// </summary>
        public void SetTextValue(string value) {
            // Null text removes the property only when it has a container; a detached property
            // passes null on to the accessor instead.
            if (value == null) {
                if (GetContainer() != null) {
                    Remove();
                    return;
                }
            }
            csr.SetText(value);
        }
    }
}
