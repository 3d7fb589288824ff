/*
 * Gives one raw property two views. Dates are parsed from it with new Date(rawProperty) and
 * written back as the string returned by Date.A(), while the text members read and write RawValue
 * unchanged.
 */
using System;

namespace CalendarValues {
    internal class DateValueAccessor {
        private GalsaZa.Collab.IRawProperty rawProperty;

        public DateValueAccessor(GalsaZa.Collab.IRawProperty p) {
            rawProperty = p;
        }

        public GalsaZa.Collab.Date GetDateValue() {
            // A new Date is built on every read and nothing is cached, so changes to the raw text
            // show on the next read.
            return new GalsaZa.Collab.Date(rawProperty);
        }

        public void SetDateValue(GalsaZa.Collab.Date p) {
            // Every date setter ends here, including Date, SetDate and A(Date).
            rawProperty.RawValue = p.A();
        }

        public GalsaZa.Collab.Date Date { get { return GetDateValue(); } set { SetDateValue(value); } }

        public string Value { get { return GetRawText(); } set { SetRawText(value); } }

        public string TextValue { get { return GetRawText(); } set { SetRawText(value); } }

        public GalsaZa.Collab.Date GetDate() { return GetDateValue(); }

        public void SetDate(GalsaZa.Collab.Date p) { SetDateValue(p); }

        public GalsaZa.Collab.Date A() { return GetDateValue(); }

        public void A(GalsaZa.Collab.Date p) { SetDateValue(p); }

        public void A(string p) { SetRawText(p); }

        public string a() { return GetRawText(); }

        public string GetText() { return GetRawText(); }

        public void SetText(string p) { SetRawText(p); }

        public String GetRawText() {
            return rawProperty.RawValue;
        }

        public void SetRawText(string p) {
            rawProperty.RawValue = p;
        }
    }
}
