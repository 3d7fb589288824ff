/*
 * Treats a raw property value as ';'-separated parts, the first three being a status code, a
 * description and extra data. Each getter splits the value with GetComponents. Each setter copies
 * the parts into an array of at least three slots, replaces one slot, and rejoins the array
 * through SetComponents, which drops trailing empty parts.
 */
using System;
using System.Linq;
using System.Text;

namespace CalendarModel
{
    internal class RequestStatusProperty : Actions.ParameterizedProperty, GalsaZa.Collab.Calendar.IRequestStatus, GalsaZa.Collab.ITextProperty, GalsaZa.Collab.IProperty, GalsaZa.Collab.ILanguage
    {
        public RequestStatusProperty()
        {
        }

        protected RequestStatusProperty(GalsaZa.Collab.IRawProperty rawProperty)
            : base(rawProperty)
        {
        }

        public static RequestStatusProperty Wrap(GalsaZa.Collab.IRawProperty rawProperty)
        {
            return (rawProperty == null) ? null : new RequestStatusProperty(rawProperty);
        }

        public string StatusCode
        {
            get
            {
                string[] text = this.GetComponents();
                // Split returns at least one element, so index 0 exists even for an empty value,
                // which reads as an empty code.
                return text[0];
            }
            set
            {
                string[] text = this.GetComponents();
                // At least three slots: code, description and extra data. Unset slots stay null and
                // are then dropped as trailing empties.
                string[] array = new string[Math.Max(3, text.Length)];
                Array.Copy(text, array, text.Length);
                // For an empty value, GetComponents gives {""}, this becomes {"2.0", null, null},
                // and "2.0" is written.
                array[0] = value;
                this.SetComponents(array);
            }
        }

        public string StatusDescription
        {
            get
            {
                string[] text = this.GetComponents();
                // With no ';' in the value there is only a code, and the description reads as
                // empty.
                if (text.Length > 1)
                {
                    return text[1];
                }
                return string.Empty;
            }
            set
            {
                string[] text = this.GetComponents();
                string[] array = new string[Math.Max(3, text.Length)];
                Array.Copy(text, array, text.Length);
                // If the code is empty, {"", "Ok", null} writes ";Ok", keeping the empty code slot
                // ahead of the description.
                array[1] = value;
                this.SetComponents(array);
            }
        }

        public string ExtraData
        {
            get
            {
                string[] text = this.GetComponents();
                if (text.Length > 2)
                {
                    return text[2];
                }
                return string.Empty;
            }
            set
            {
                string[] text = this.GetComponents();
                string[] array = new string[Math.Max(3, text.Length)];
                Array.Copy(text, array, text.Length);
                // Setting null or empty here turns {"2.0", "Ok", "x"} into "2.0;Ok", with no
                // trailing ';'.
                array[2] = value;
                this.SetComponents(array);
            }
        }

        private string[] GetComponents()
        {
            // Escaped semicolons are hidden behind a placeholder so Split does not cut at them,
            // then put back: "2.0;Ok\;x" splits into "2.0" and "Ok\;x".
            string rawValue = base.Raw.RawValue.Replace(@"\;", "[esc]");
            string[] array = rawValue.Split(new char[] { ';' });
            for (int i = 0; i < array.Length; i++)
            {
                // Only '\,' is unescaped here, and a restored '\;' stays escaped in the returned
                // part.
                array[i] = array[i].Replace("[esc]", @"\;").Replace(@"\,", ",");
            }
            return array;
        }

        private void SetComponents(string[] components)
        {
            // Null or an empty array clears the value.
            if (components == null || components.Length == 0)
            {
                base.Raw.RawValue = string.Empty;
                return;
            }
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < components.Length; i++)
            {
                // An empty part that is followed only by empty parts ends the output. Empty parts
                // in the middle are still written: {"2.0", null, "x"} gives "2.0;;x". If the very
                // first part ends the output, the value becomes empty.
                if (string.IsNullOrEmpty(components[i]) && components.Skip(i + 1).FirstOrDefault((string item) => !string.IsNullOrEmpty(item)) == null)
                {
                    if (i == 0)
                    {
                        base.Raw.RawValue = string.Empty;
                    }
                    break;
                }
                // Each part gets a trailing ';', and TrimEnd removes the last one once the loop is
                // done.
                stringBuilder.AppendFormat("{0};", components[i]);
            }
            base.Raw.RawValue = stringBuilder.ToString().TrimEnd(new char[] { ';' });
        }
    }
}
