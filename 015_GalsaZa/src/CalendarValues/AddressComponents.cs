/*
 * Maps the seven parts of an address onto the compound value of a typed property's raw property,
 * so each part is read or written by its position rather than by parsing text. The enum's member
 * order fixes the positions, and SetComponents builds its array in that same order. No address
 * data is cached here: every getter and setter goes straight to RawProperty, so values set through
 * other paths are seen at once.
 */
using GalsaZa.Collab.Card;

namespace CalendarValues
{
    internal class AddressComponents<T> where T : AddressType
    {
        /// <summary>
        /// Member order is the component position. Casting gives PoBox 0, ApartmentNumber 1, Street
        /// 2, Locality 3, Region 4, PostalCode 5 and Country 6, so reordering the members would
        /// move every component.
        /// </summary>
        internal enum AddressComponent { PoBox, ApartmentNumber, Street, Locality, Region, PostalCode, Country }
        private ITypedProperty<T> property;

        public AddressComponents(ITypedProperty<T> property)
        {
            this.property = property;
        }

        /// <summary>
        /// Initializes compound value with empty value.
        /// </summary>
        public void ClearAddress()
        {
            // Six separators yield seven empty fields, one per AddressComponent member: ";;;;;;"
            // split on ';' gives 7 empty strings.
            property.RawProperty.RawValue = new string(';', 6);
        }

        /// <summary>
        /// Sets all components of the compound value and the types.
        /// </summary>
        public void SetComponents(string[] PoBox, string[] ExtendedAddressPart, string[] StreetAddressPart , string[] Locality, string[] Region, string[] PostalCode, string[] Country, T[] types)
        {
            // Array order must match the AddressComponent enum so each entry lands at the index
            // its getter reads back.
            string[][] values = { PoBox, ExtendedAddressPart, StreetAddressPart , Locality, Region, PostalCode, Country};

            property.RawProperty.CompoundValue = values;
            // The types go to the typed property itself, while the components go to its raw
            // property.
            property.Types = types;
        }

        /// <summary>
        /// The post office box; if not used, must be an empty array.
        /// </summary>
        public string[] PoBox
        {
            get
            {
                // Each component getter reads one position of the compound value, and each setter
                // writes that same position; the six properties below follow the same pattern.
                return property.RawProperty.GetCompoundValueComponent((int)AddressComponent.PoBox);
            }
            set
            {
                property.RawProperty.SetCompoundValueComponent((int)AddressComponent.PoBox, value);
            }
        }

        public string[] ApartmentNumber
        {
            get
            {
                return property.RawProperty.GetCompoundValueComponent((int)AddressComponent.ApartmentNumber);
            }
            set
            {
                property.RawProperty.SetCompoundValueComponent((int)AddressComponent.ApartmentNumber, value);
            }
        }

        public string[] Street
        {
            get
            {
                return property.RawProperty.GetCompoundValueComponent((int)AddressComponent.Street);
            }
            set
            {
                property.RawProperty.SetCompoundValueComponent((int)AddressComponent.Street, value);
            }
        }

        public string[] Locality
        {
            get
            {
                return property.RawProperty.GetCompoundValueComponent((int)AddressComponent.Locality);
            }
            set
            {
                property.RawProperty.SetCompoundValueComponent((int)AddressComponent.Locality, value);
            }
        }

        public string[] Region
        {
            get
            {
                return property.RawProperty.GetCompoundValueComponent((int)AddressComponent.Region);
            }
            set
            {
                property.RawProperty.SetCompoundValueComponent((int)AddressComponent.Region, value);
            }
        }

        public string[] PostalCode
        {
            get
            {
                return property.RawProperty.GetCompoundValueComponent((int)AddressComponent.PostalCode);
            }
            set
            {
                property.RawProperty.SetCompoundValueComponent((int)AddressComponent.PostalCode, value);
            }
        }

        public string[] Country
        {
            get
            {
                return property.RawProperty.GetCompoundValueComponent((int)AddressComponent.Country);
            }
            set
            {
                property.RawProperty.SetCompoundValueComponent((int)AddressComponent.Country, value);
            }
        }
    }
}
