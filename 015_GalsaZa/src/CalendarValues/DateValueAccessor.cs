using System;

namespace CalendarValues {
    /// <summary>
    /// Keeps no date of its own; every read and write goes to the wrapped raw property.
    /// </summary>
    internal class DateValueAccessor {
        private GalsaZa.Collab.IRawProperty rawProperty;

        public DateValueAccessor(GalsaZa.Collab.IRawProperty p) {
            rawProperty = p;
        }

        public GalsaZa.Collab.Date GetDateValue() {
            return new GalsaZa.Collab.Date(rawProperty);
        }

        public void SetDateValue(GalsaZa.Collab.Date p) {
            rawProperty.RawValue = p.A();
        }

        public String GetRawText() {
            return rawProperty.RawValue;
        }

        public void SetRawText(string p) {
            rawProperty.RawValue = p;
        }
    }
}
