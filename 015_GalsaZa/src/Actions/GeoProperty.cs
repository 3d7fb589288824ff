/*
 * Reads and writes the two halves of a GEO value held as "latitude;longitude" text. The getters
 * parse one part of StructuredValue and round it to six decimals. The setters format the new
 * number with six decimals and rebuild RawValue, keeping the other half from the old text when it
 * contains a semicolon.
 */
namespace Actions
{
	using System;
    using GalsaZa.Collab;
    using GalsaZa.Collab.Calendar;
	
	/// <summary>
	/// Represents iTip GEO property.
	/// </summary>
	internal class GeoProperty : BaseProperty, IGeo, IProperty
	{
		private GeoProperty(IRawProperty prop) : base(prop)
		{
		}

		public static GeoProperty Create(IRawProperty prop)
		{
			return prop == null ? null : new GeoProperty(prop);
		}

		#region IGeo Members

		public double? Latitude
		{
			get
			{
                double value = 0;
                if (!double.TryParse(this.Raw.StructuredValue[0], out value))
					return null;

				return Math.Round(value, 6);
			}
			set
			{
			    // A null coordinate empties the whole raw value, so the other coordinate is lost
			    // as well.
			    if(!value.HasValue)
			    {
			        this.Raw.RawValue = String.Empty;
			        return;
			    }

                // Example, with '.' as the decimal separator: setting 12.3456789 over "1;2" gives
                // "12.345679;2", while over "1" the longitude slot stays empty and gives
                // "12.345679;".
                var newRawValue = new string[2] {Math.Round(value.Value, 6).ToString("0.000000"), String.Empty};
                var rawValues = this.Raw.RawValue.Split(';');
                if (rawValues.Length > 1)
                    newRawValue[1] = rawValues[1];

                this.Raw.RawValue = String.Join(";", newRawValue);
			}
		}

		public double? Longitude
		{
			get
			{
				double value = 0;
                if (string.IsNullOrEmpty(this.Raw.RawValue) || this.Raw.StructuredValue.Length < 2 || !double.TryParse(this.Raw.StructuredValue[1], out value))
					return null;

				return Math.Round(value, 6);
			}
			set
			{
                if (!value.HasValue)
                {
                    this.Raw.RawValue = String.Empty;
                    return;
                }

                // Mirrors the latitude setter: setting 5 over "1;2" keeps "1" and gives
                // "1;5.000000", again assuming '.' as the decimal separator.
                var newRawValue = new string[2] {String.Empty, Math.Round(value.Value, 6).ToString("0.000000") };
                var rawValues = this.Raw.RawValue.Split(';');
                if (rawValues.Length > 1)
                    newRawValue[0] = rawValues[0];
                
                this.Raw.RawValue = String.Join(";", newRawValue);
			}
		}

		#endregion
	}
}
