/*
 * Reads and writes an alarm trigger that is either a duration, anchored to the start or end of its
 * component, or an absolute date-time. The VALUE parameter picks the form: DATE-TIME means
 * absolute, and anything else or no parameter means relative. Setting an absolute time sets
 * VALUE=DATE-TIME and removes RELATED. Setting a duration removes VALUE, so the two setters switch
 * the property between forms. RELATED only matters for the relative form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CalendarModel
{
    internal class TriggerProperty : Actions.BaseProperty, GalsaZa.Collab.Calendar.ITrigger, GalsaZa.Collab.IProperty
    {
        private TriggerProperty(GalsaZa.Collab.IRawProperty rawProperty)
            : base(rawProperty)
        {
        }

        public static TriggerProperty IsThisProperty(GalsaZa.Collab.IRawProperty rawProperty)
        {
            return (rawProperty == null) ? null : new TriggerProperty(rawProperty);
        }

        public TimeSpan? RelativeTime
        {
            get
            {
                // Parameter names are compared with ==, so this lookup is case-sensitive.
                GalsaZa.Collab.Parameter parameter = base.Raw.Parameters.FirstOrDefault((GalsaZa.Collab.Parameter item) => item.Name == "VALUE");
                if (parameter != null && parameter.FirstValue.Equals("DATE-TIME", StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                try
                {
                    // Any exception from parsing the duration is swallowed, and the getter then
                    // returns null.
                    return CalendarValues.ValueConverter.ParseNullableDuration(base.Raw.RawValue);
                }
                catch
                {
                }
                return null;
            }
            set
            {
                this.SetRelativeValue(value);
            }
        }

        public DateTime? AbsoluteTime
        {
            get
            {
                GalsaZa.Collab.Parameter parameter = base.Raw.Parameters.FirstOrDefault((GalsaZa.Collab.Parameter item) => item.Name == "VALUE");
                // Without VALUE=DATE-TIME the value holds a duration, so no absolute time is read.
                if (parameter == null || !parameter.FirstValue.Equals("DATE-TIME", StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                return CalendarValues.ValueConverter.ParseDateTime(this.RawProperty.RawValue, DateTimeStyles.AdjustToUniversal);
            }
            set
            {
                this.SetAbsoluteValue(value);
            }
        }

        public bool IsRelative
        {
            get
            {
                GalsaZa.Collab.Parameter parameter = base.Raw.Parameters.FirstOrDefault((GalsaZa.Collab.Parameter item) => item.Name == "VALUE");
                // A missing VALUE parameter counts as relative.
                return parameter == null || !parameter.FirstValue.Equals("DATE-TIME", StringComparison.OrdinalIgnoreCase);
            }
        }

        public GalsaZa.Collab.Calendar.RelatedType Related
        {
            get
            {
                // Only the exact upper-case "END" gives End. A missing, lower-case or other value
                // gives Start.
                string text = base.Raw.Parameters["RELATED"].FirstOrDefault<string>();
                if (text != null && text == "END")
                {
                    return GalsaZa.Collab.Calendar.RelatedType.End;
                }
                return GalsaZa.Collab.Calendar.RelatedType.Start;
            }
            set
            {
                GalsaZa.Collab.Parameter parameter = base.Raw.Parameters.FirstOrDefault((GalsaZa.Collab.Parameter item) => item.Name == "RELATED");
                if (parameter == null)
                {
                    // With no RELATED parameter, any non-null value is added as given, even Start,
                    // while null adds nothing.
                    if (value != null)
                    {
                        base.Raw.Parameters.Add(new GalsaZa.Collab.Parameter("RELATED", value.Name));
                    }
                    return;
                }
                string text = "RELATED";
                // Null or Start, compared ignoring case, removes an existing parameter, since
                // Start is what the getter returns without one.
                if (value == null || string.Equals(value.Name, "START", StringComparison.InvariantCultureIgnoreCase))
                {
                    base.Raw.Parameters.Remove(text);
                    return;
                }
                // Any other value, such as End, replaces the parameter's values with its name
                // alone.
                base.Raw.Parameters[text] = new string[]
                {
                    value.Name
                };
            }
        }

        private void SetRelativeValue(TimeSpan? value)
        {
            // Null empties the value but leaves VALUE and RELATED as they are, so the form does
            // not change.
            if (value == null)
            {
                base.Raw.RawValue = string.Empty;
                return;
            }
            // Removing VALUE makes IsRelative true and AbsoluteTime null from then on.
            base.Raw.Parameters.Remove("VALUE");
            base.Raw.RawValue = CalendarValues.ValueConverter.FormatDuration(new TimeSpan?(value.Value));
        }

        private void SetAbsoluteValue(DateTime? value)
        {
            if (value == null)
            {
                base.Raw.RawValue = string.Empty;
                return;
            }
            // RELATED belongs only to the relative form, so it is dropped when switching to an
            // absolute time.
            base.Raw.Parameters.Remove("RELATED");
            base.Raw.Parameters["VALUE"] = new string[]
            {
                "DATE-TIME"
            };
            // 'T' and 'Z' are copied literally and the DateTime is not converted, so its clock
            // time is written unchanged: 09:30:00 ends in "T093000Z".
            base.Raw.RawValue = value.Value.ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
        }
    }
}
