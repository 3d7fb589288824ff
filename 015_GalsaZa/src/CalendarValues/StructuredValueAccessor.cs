/*
 * Treats a raw property's structured value as a list whose first element is the main value and
 * whose remaining elements are sub-values; every call reads or writes the raw property directly.
 */
namespace CalendarValues
{
    using System.Linq;
    using GalsaZa.Collab;

    internal class StructuredValueAccessor
    {
        IRawProperty rawProperty;

        public StructuredValueAccessor(IRawProperty rawProperty) 
        { 
            this.rawProperty = rawProperty;
        }

        public string[] GetStructuredValue()
        {
            return rawProperty.StructuredValue;
        }

        public void SetStructuredValue(string[] value)
        {
            rawProperty.StructuredValue = value;
        }

        public string GetFirstValue()
        {
            return this.GetStructuredValue().FirstOrDefault();
        }

        public void SetFirstValue(string value)
        {
            string[] array = this.GetStructuredValue();
            // An empty array is replaced by a one-element one so index 0 exists; otherwise the
            // first element is overwritten, e.g. ["Acme", "Sales"] with "X" becomes ["X",
            // "Sales"].
            if (array.Length < 1) array = new string[1];
            array[0] = value;
            this.SetStructuredValue(array);
        }

        public string[] GetSubValues()
        {
            var val = this.GetStructuredValue();
            if (val.Length < 2) return null;
            var retValList = new System.Collections.Generic.List<string>(val);
            retValList.RemoveAt(0);
            val = retValList.ToArray();
            return val;
        }

        public void SetSubValues(string[] value)
        {
            var l = new System.Collections.Generic.List<string>();
            // The current first value stays in front, e.g. ["Acme", "Old"] with ["A", "B"] gives
            // ["Acme", "A", "B"]; with no first value the front element is null.
            l.Add(this.GetFirstValue());
            l.AddRange(value);
            var val = new string[l.Count];
            var i = 0;
            foreach (var v in l)
            {
                val[i] = v;
                i++;
            }
            this.SetStructuredValue(val);
        }
    }
}
