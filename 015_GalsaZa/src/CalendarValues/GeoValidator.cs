using System;
using System.Linq;
using System.Runtime.Serialization;
using GalsaZa.Collab;

namespace CalendarValues
{
    internal class GeoValidator : ValidationRule
    {
        public void Validate(IComponent component, string propertyName) { ValidateGeoProperty(component, propertyName); }

        public void ValidateGeoProperty(IComponent component, string propertyName)
        {
            // Throws if the property is absent, because the default pair has a null Value, and
            // also throws if its list is empty.
            IRawProperty rawProp = component.Properties.FirstOrDefault(x => x.Key == propertyName).Value.First();

            // Escaped commas are unescaped before splitting, so "1.5\,2.5" gives two parts; the
            // semicolon of vCard 3.0 separates them too.
            string[] geo_parts = rawProp.RawValue.Replace(@"\,", ",").Split(',', ';').Select(x => x.Trim()).ToArray();

            // The recommended number of latitude and longitude decimal places is 6, which provides an accuracy significantly better than 10 centimeters.
            if (geo_parts.Length < 2)
                throwInvalidGeoException(propertyName); /*at least 2 values expected in GEO property - latitude and longitude*/

            // Only the first part can carry a "geo:" prefix, and it is lowercased before the
            // prefix is stripped.
            geo_parts[0] = geo_parts[0].ToLower().Replace("geo:", "");
            // Latitude and longitude must each hold exactly one dot, so "45" and "45.1.2" are both
            // rejected.
            if (geo_parts[0].Count(c => c == '.') != 1 || geo_parts[1].Count(c => c == '.') != 1)
                throwInvalidGeoException(propertyName); /*"geo" is Floatingtype - decimal natural number with '.' separator, 'Latitude'-'Longtitude'*/

            foreach (string geo in geo_parts)
            {
                if (!isValidGeoValue(geo))
                    throwInvalidGeoException(propertyName); /*"decimal "lat/lon is greater than 6 decimal places*/

                // Signs may appear anywhere once stripped, so "4-5.1" passes this check.
                String temp = geo.Replace(".", "").Replace("-", "").Replace("+", "");

                for (int j = 0; j < temp.Length; j++)
                {
                    char c = temp[j];
                    if (!char.IsDigit(c))
                    {
                        throwInvalidGeoException(propertyName); /*"geo" must contanin only geagraphic coordinates*/
                    }
                }
            }
        }

        /// <summary>
        /// Needs at least three characters and a dot, with no more than six digits after it.
        /// "12.1234567" has seven and fails.
        /// </summary>
        private bool isValidGeoValue(String value)
        {
            Int32 dot_index = value.IndexOf('.');
            if (value.Length < 3 /*one digit + signDigit + dot*/ || dot_index < 0)
                return false;
            return ((value.Length - 1 - dot_index) <= 6 /*The recommended number of latitude and longitude decimal places is 6*/ );
        }

        private void throwInvalidGeoException(string pName)
        {
            throw new SerializationException("The values in property \"" + pName + "\" must be in .xxxxxx format");
        }
    }
}
