/*
 * Wraps a raw address property so that its parts, PO box, apartment, street, locality, region,
 * postal code and country, read and write as string arrays. Each class keeps an AddressComponents
 * object built around itself and forwards every part to it; the property setters first reject null
 * with a FormatException, while SetAddress passes its arrays straight to SetComponents. The
 * extended form for IAddress4 also maps Label, Geo and Timezone onto the LABEL, GEO and TZ
 * parameters of the raw property. Init clears all parts through the same components object.
 */
using System;
using System.Linq;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
using Actions;
using CalendarValues;

namespace CalendarModel
{
    internal class AddressProperty : ParameterTypePropertyBase<AddressType>, IAddress3
    {
        /// <summary>
        /// Holds the address parts; it is created in the constructor with this property as its
        /// owner, so every read and write below goes through it.
        /// </summary>
        private AddressComponents<AddressType> address;

        /// <summary>
        /// The four AddressType values given to the base are the same set that the address label
        /// wrappers use.
        /// </summary>
        protected AddressProperty(IRawProperty rawProperty)
            : base(rawProperty, AddressType.International, AddressType.Work, AddressType.Postal, AddressType.Parcel)
        {
            this.address = new AddressComponents<AddressType>(this);
        }

        /// <summary>
        /// Create only runs the constructor; calling Init or SetAddress is left to the caller.
        /// </summary>
        public static AddressProperty Create(IRawProperty rawProperty)
        {
            AddressProperty property = new AddressProperty(rawProperty);
            return property;
        }

        /// <summary>
        /// Clears the address parts through ClearAddress; Create does not call this.
        /// </summary>
        public void Init()
        {
            this.address.ClearAddress();
        }

        /// <summary>
        /// Short form: each single value becomes a one-element array, and PO box and apartment
        /// become empty arrays. Example: street "Elm St" and country "NZ" give Street = {"Elm St"},
        /// Country = {"NZ"} and PoBox = {}. A null argument becomes a one-element array holding
        /// null, not a null array.
        /// </summary>
        public void SetAddress(string street, string locality, string region, string postalCode, string country, AddressType[] types)
        {
            this.SetAddress(new string[0], new string[0], new string[] { street }, new string[] { locality }, new string[] { region }, new string[] { postalCode }, new string[] { country }, types);
        }

        /// <summary>
        /// Unlike the single property setters, this does not run CheckNotNull before handing the
        /// arrays to SetComponents.
        /// </summary>
        public void SetAddress(string[] poBox, string[] apartmentNumber, string[] street, string[] locality, string[] region, string[] postalCode, string[] country, AddressType[] types)
        {
            this.address.SetComponents(poBox, apartmentNumber, street, locality, region, postalCode, country, types);
        }

        /// <summary>
        /// Guards the property setters: a null array is rejected with a FormatException naming the
        /// property. Setting Street to null, for example, gives the message Property "Street" can
        /// not be set to null.
        /// </summary>
        private void CheckNotNull(string[] value, string propertyName)
        {
            if (value == null)
                throw new System.FormatException(("Property \"" + propertyName) + "\" can not be set to null");
        }

        /// <summary>
        /// Getters return what the components object holds. Setters check for null first, so an
        /// empty array, not null, is what they accept for a part with no values.
        /// </summary>
        public string[] PoBox
        {
            get
            {
                return this.address.PoBox;

            }
            set
            {
                this.CheckNotNull(value, "PoBox");
                this.address.PoBox = value;

            }
        }

        public string[] AppartmentNumber
        {
            get
            {
                return this.address.ApartmentNumber;

            }
            set
            {
                this.CheckNotNull(value, "AppartmentNumber");
                this.address.ApartmentNumber = value;

            }
        }

        public String[] Street
        {
            get
            {
                return this.address.Street;

            }
            set
            {
                this.CheckNotNull(value, "Street");
                this.address.Street = value;

            }
        }

        public String[] Locality
        {
            get
            {
                return this.address.Locality;

            }
            set
            {
                this.CheckNotNull(value, "Locality");
                this.address.Locality = value;

            }
        }

        public String[] Region
        {
            get
            {
                return this.address.Region;

            }
            set
            {
                this.CheckNotNull(value, "Region");
                this.address.Region = value;

            }
        }

        public String[] PostalCode
        {
            get
            {
                return this.address.PostalCode;

            }
            set
            {
                this.CheckNotNull(value, "PostalCode");
                this.address.PostalCode = value;

            }
        }

        public String[] Country
        {
            get
            {
                return this.address.Country;

            }
            set
            {
                this.CheckNotNull(value, "Country");
                this.address.Country = value;

            }
        }
    }
}

namespace CalendarModel
{
    /// <summary>
    /// Same address handling as AddressProperty, but on ExtendedPropertyBase, whose constructor
    /// here takes only the raw property and no AddressType list. It adds the IAddress4 members that
    /// are backed by parameters.
    /// </summary>
    internal class ExtendedAddressProperty : ExtendedPropertyBase<AddressType>, IAddress4
    {
        private AddressComponents<AddressType> address;

        protected ExtendedAddressProperty(IRawProperty rawProperty)
            : base(rawProperty)
        {
            this.address = new AddressComponents<AddressType>(this);
        }

        public static ExtendedAddressProperty Create(IRawProperty rawProperty)
        {
            ExtendedAddressProperty property = new ExtendedAddressProperty(rawProperty);
            return property;
        }

        public void Init()
        {
            this.address.ClearAddress();
        }

        public void SetAddress(string street, string locality, string region, string postalCode, string country, AddressType[] types)
        {
            this.SetAddress(new string[0], new string[0], new string[] { street }, new string[] { locality }, new string[] { region }, new string[] { postalCode }, new string[] { country }, types);
        }

        public void SetAddress(string[] poBox, string[] apartmentNumber, string[] street, string[] locality, string[] region, string[] postalCode, string[] country, AddressType[] types)
        {
            this.address.SetComponents(poBox, apartmentNumber, street, locality, region, postalCode, country, types);
        }

        private void CheckNotNull(string[] value, string propertyName)
        {
            if (value == null)
                throw new System.FormatException(("Property \"" + propertyName) + "\" can not be set to null");
        }

        public string[] PoBox
        {
            get
            {
                return this.address.PoBox;

            }
            set
            {
                this.CheckNotNull(value, "PoBox");
                this.address.PoBox = value;

            }
        }

        public string[] AppartmentNumber
        {
            get
            {
                return this.address.ApartmentNumber;

            }
            set
            {
                this.CheckNotNull(value, "AppartmentNumber");
                this.address.ApartmentNumber = value;

            }
        }

        public String[] Street
        {
            get
            {
                return this.address.Street;

            }
            set
            {
                this.CheckNotNull(value, "Street");
                this.address.Street = value;

            }
        }

        public String[] Locality
        {
            get
            {
                return this.address.Locality;

            }
            set
            {
                this.CheckNotNull(value, "Locality");
                this.address.Locality = value;

            }
        }

        public String[] Region
        {
            get
            {
                return this.address.Region;

            }
            set
            {
                this.CheckNotNull(value, "Region");
                this.address.Region = value;

            }
        }

        public String[] PostalCode
        {
            get
            {
                return this.address.PostalCode;

            }
            set
            {
                this.CheckNotNull(value, "PostalCode");
                this.address.PostalCode = value;

            }
        }

        public String[] Country
        {
            get
            {
                return this.address.Country;

            }
            set
            {
                this.CheckNotNull(value, "Country");
                this.address.Country = value;

            }
        }

        /// <summary>
        /// LABEL parameter: a read unescapes the first value with CaretEscaper, and a write escapes
        /// the new text and replaces every existing LABEL value with that single one.
        /// </summary>
        string IAddress4.Label
        {
            get
            {
                return new CaretEscaper().UnescapeValue(this.GetRawProperty().Parameters["LABEL"].FirstOrDefault());

            }
            set
            {
                this.GetRawProperty().Parameters["LABEL"] = new string[] { new CaretEscaper().EscapeValue(value) };

            }
        }

        /// <summary>
        /// GEO is stored as given, without escaping. A read returns the first value, or null when
        /// the parameter's value list is empty, and a write replaces all values with one.
        /// </summary>
        string IAddress4.Geo
        {
            get
            {
                return this.GetRawProperty().Parameters["GEO"].FirstOrDefault();

            }
            set
            {
                this.GetRawProperty().Parameters["GEO"] = new string[] { value };

            }
        }

        /// <summary>
        /// TZ works like GEO: the first value on read, one unescaped value on write.
        /// </summary>
        string IAddress4.Timezone
        {
            get
            {
                return this.GetRawProperty().Parameters["TZ"].FirstOrDefault();

            }
            set
            {
                this.GetRawProperty().Parameters["TZ"] = new string[] { value };

            }
        }
    }
}
