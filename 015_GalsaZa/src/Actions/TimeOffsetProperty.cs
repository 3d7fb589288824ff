/*
 * Presents a raw property's value as a signed UTC offset, and the ITimeOffset UtcOffset member
 * forwards to Offset. The stored text is a '+' or '-' sign followed by HHmm or HHmmss. Reading
 * parses that text into a TimeSpan, and writing formats one back, always with seconds.
 */
using System;
using System.Globalization;

namespace Actions
{
    internal class TimeOffsetProperty : BaseProperty, GalsaZa.Collab.Calendar.ITimeOffset, GalsaZa.Collab.ITextProperty, GalsaZa.Collab.IProperty
    {
        /// <summary>
        /// Each format is tried by TryParseExact, and HH only accepts hours from 00 to 23.
        /// </summary>
        private readonly string[] offsetFormats = new string[] { "HHmm", "HHmmss" };

        public TimeOffsetProperty(GalsaZa.Collab.IRawProperty rawProperty)
            : base(rawProperty)
        {
            this.RawProperty = rawProperty;
        }

        public static TimeOffsetProperty IsThisProperty(GalsaZa.Collab.IRawProperty rawProperty)
        {
            return (rawProperty == null) ? null : new TimeOffsetProperty(rawProperty);
        }

        TimeSpan? GalsaZa.Collab.Calendar.ITimeOffset.UtcOffset { get { return Offset; } set { Offset = value; } }

        public TimeSpan? Offset
        {
            get
            {
                string text = base.Raw.RawValue;
                // An empty value, or one without a leading sign such as "0530", reads as null.
                if (string.IsNullOrEmpty(text) || (!text.StartsWith("-") && !text.StartsWith("+")))
                {
                    return null;
                }
                char sign = text[0];
                text = text.Substring(1);
                TimeSpan timeSpan;
                DateTime dateTime;
                // A remainder that matches neither format, such as "5:30", also reads as null.
                if (!DateTime.TryParseExact(text, this.offsetFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
                {
                    return null;
                }
                // Only the time of day is used: "-0530" gives 05:30 here and -05:30 once the sign
                // is applied.
                timeSpan = dateTime.TimeOfDay;
                if (sign == '-')
                {
                    return new TimeSpan?(-timeSpan);
                }
                return new TimeSpan?(timeSpan);
            }
            set
            {
                if (value == null)
                {
                    // Null stores an empty string, which the getter reads back as null.
                    base.Raw.RawValue = string.Empty;
                    return;
                }
                if (value.Value < TimeSpan.Zero)
                {
                    // The magnitude becomes a DateTime built from its ticks so that its time of
                    // day can be formatted: -05:30 writes "-053000".
                    base.Raw.RawValue = new DateTime(-value.Value.Ticks).ToString("\\-HHmmss");
                    return;
                }
                // +01:00 writes "+010000", and zero also takes this branch and writes "+000000".
                base.Raw.RawValue = new DateTime(value.Value.Ticks).ToString("\\+HHmmss");
            }
        }
    }
}
