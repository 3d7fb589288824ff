/*
 * Maps a raw property holding OPAQUE or TRANSPARENT to a nullable bool, and ITransparency
 * IsTransparent forwards to Transparent. Reading ignores case. Writing stores the upper-case
 * keyword, or an empty string for null.
 */
using System;

namespace Actions
{
    internal class TransparencyProperty : BaseProperty, GalsaZa.Collab.Calendar.ITransparency, GalsaZa.Collab.ITextProperty, GalsaZa.Collab.IProperty
    {
        /// <summary>
        /// The constructor is protected, so code outside the class hierarchy gets instances through
        /// IsThisProperty, which returns null for null input.
        /// </summary>
        protected TransparencyProperty(GalsaZa.Collab.IRawProperty rawProperty)
            : base(rawProperty)
        {
        }

        public static TransparencyProperty IsThisProperty(GalsaZa.Collab.IRawProperty rawProperty)
        {
            return (rawProperty == null) ? null : new TransparencyProperty(rawProperty);
        }

        bool? GalsaZa.Collab.Calendar.ITransparency.IsTransparent { get { return Transparent; } set { Transparent = value; } }

        public bool? Transparent
        {
            get
            {
                string text = base.Raw.RawValue;
                if (string.IsNullOrEmpty(text))
                {
                    return null;
                }
                if (text.Equals("OPAQUE", StringComparison.OrdinalIgnoreCase))
                {
                    return new bool?(false);
                }
                if (text.Equals("TRANSPARENT", StringComparison.OrdinalIgnoreCase))
                {
                    return new bool?(true);
                }
                // Any other text, such as "BUSY", reads as null, the same as an empty value.
                return null;
            }
            set
            {
                if (value == null)
                {
                    // Null writes an empty value, which the getter reads back as null.
                    base.Raw.RawValue = string.Empty;
                    return;
                }
                if (value.Value)
                {
                    base.Raw.RawValue = "TRANSPARENT";
                    return;
                }
                base.Raw.RawValue = "OPAQUE";
            }
        }
    }
}
