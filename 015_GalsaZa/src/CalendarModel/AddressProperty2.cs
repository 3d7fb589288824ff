using System;
using System.Linq;
using CalendarValues;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;

namespace CalendarModel
{
    /// <summary>
    /// Represents address property implementation.
    /// </summary>
    internal class AddressProperty2 : TypedPropertyBase<AddressType>, IAddress2, IAddress
    {
        private AddressComponents<AddressType> addressComponents;

        /// <summary>
        /// Query object for the property.
        /// </summary>
        protected AddressProperty2(IRawProperty raw) : base(raw, new AddressType[] 
        { 
            AddressType.International, AddressType.Work, AddressType.Postal, AddressType.Parcel 
        })
        {
            addressComponents = new AddressComponents<AddressType>(this);
        }

        /// <summary>
        /// See <see cref="AddressProperty2(IRawProperty)"/>
        /// </summary>
        /// <param name="raw"></param>
        /// <returns></returns>
        public static AddressProperty2 Create(IRawProperty raw)
        {
            return new AddressProperty2(raw);
        }

        /// <summary>
        /// Initializes compound value with empty value.
        /// </summary>
        /// <remarks>Calling this method is required before any call to the Set compound value component.</remarks>
        public void Init()
        {
            addressComponents.ClearAddress();
        }

        /// <summary>
        /// Sets the address from single component values.
        /// </summary>
        /// <param name="streetAddressPart"></param>
        /// <param name="locality"></param>
        /// <param name="region"></param>
        /// <param name="postalCode"></param>
        /// <param name="country"></param>
        /// <param name="types"></param>
        public void SetAddress
        (
            string streetAddressPart, string locality, string region, string postalCode, string country,
            AddressType[] types
        )
        {
            // PO box and apartment are left empty, and every other field gets a one-element array.
            // A null argument becomes an array holding null and is not rejected.
            SetAddress(new string[0], new string[0], new string[] { streetAddressPart}, new string[] { locality }, new string[] { region }, new string[] { postalCode }, new string[] { country }, types);
        }

        /// <summary>
        /// Sets all address components and the types.
        /// </summary>
        public void SetAddress(string[] poBox, string[] extendedAddressPart, string[] streetAddressPart, 
            string[] locality, string[] region, string[] postalCode, string[] country, AddressType[] types)
        {
            // This goes through no null check, so null component arrays reach the compound value
            // unchanged.
            addressComponents.SetComponents(poBox, extendedAddressPart, streetAddressPart , locality, region, postalCode, country, types);
        }

        /// <summary>
        /// Rejects only a null array. An empty array is the valid way to mark a field as unused.
        /// </summary>
        private void EnsureNotNull(string[] values, string propName)
        {
            if (values == null)
            {
                throw new FormatException("Property \"" + propName + "\" can not be set to null");
            }
        }

        /// <summary>
        /// The post office box; if not used, must be an empty array.
        /// </summary>
        public string[] PoBox
        {
            get
            {
                return addressComponents.PoBox;
            }
            set
            {
                EnsureNotNull(value, "PoBox");
                addressComponents.PoBox = value;
            }
        }

        /// <summary>
        /// The extended address; if not used, must be an empty array.
        /// </summary>
        public string[] ApartmentNumber
        {
            get
            {
                return addressComponents.ApartmentNumber;
            }
            set
            {
                // The message spells the property name differently from the property itself.
                EnsureNotNull(value, "AppartmentNumber");
                addressComponents.ApartmentNumber = value;
            }
        }

        /// <summary>
        /// The street address component; if not used, must be an empty array.
        /// </summary>
        public string[] Street
        {
            get
            {
                return addressComponents.Street;
            }
            set
            {
                EnsureNotNull(value, "Street");
                addressComponents.Street = value;
            }
        }

        /// <summary>
        /// the locality (e.g., city); if not used, must be an empty array.
        /// </summary>
        public string[] Locality
        {
            get
            {
                return addressComponents.Locality;
            }
            set
            {
                EnsureNotNull(value, "Locality");
                addressComponents.Locality = value;
            }
        }

        /// <summary>
        /// The region (e.g., state or province); if not used, must be an empty array.
        /// </summary>
        public string[] Region
        {
            get
            {
                return addressComponents.Region;
            }
            set
            {
                EnsureNotNull(value, "Region");
                addressComponents.Region = value;
            }
        }

        /// <summary>
        /// The postal code; if not used, must be an empty array.
        /// </summary>
        public string[] PostalCode
        {
            get
            {
                return addressComponents.PostalCode;
            }
            set
            {
                EnsureNotNull(value, "PostalCode");
                addressComponents.PostalCode = value;
            }
        }

        /// <summary>
        /// The country name; if not used, must be an empty array.
        /// </summary>
        public string[] Country
        {
            get
            {
                return addressComponents.Country;
            }
            set
            {
                EnsureNotNull(value, "Country");
                addressComponents.Country = value;
            }
        }
    }
}
