using System.ComponentModel;

namespace GalsaZa.Collab.Card
{
    /// <summary>
    /// Represents an address in different ways to express
    /// the location of the targeted address.
    /// </summary>
    public class AddressType : ExtendibleEnum
    {
        #region Constructor

        /// <summary>
        /// @nodoc
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public AddressType()
        {
        }

        /// <summary>
        /// A number of -1 marks a value without a predefined number.
        /// </summary>
        public AddressType(string name, int number = -1) : base(name, number) { }
        #endregion

        /// <summary>
        /// Indicates that the addresss is a address for home location.
        /// </summary>
        [Values("HOME", 1)]
        public static AddressType Home
        {
            // Each access returns a new instance, so comparisons must rely on the base class's
            // equality rather than on references.
            get { return new AddressType("HOME", 1); }
        }

        /// <summary>
        /// Indicates that the addresss is a address for work location.
        /// </summary>
        [Values("WORK", 2)]
        public static AddressType Work
        {
            get { return new AddressType("WORK", 2); }
        }

        /// <summary>
        /// Indicates that the adres is a address has domestic delivery capability.
        /// </summary>
        /// <remarks>Please note that this was intended to be used with the "ADR" property and it is not defined as a V4.0 address format.</remarks>
        [Values("DOM", 4)]
        public static AddressType Domestic
        {
            get { return new AddressType("DOM", 4); }
        }

        /// <summary>
        /// Indicates that the adres is a address has international delivery capability.
        /// </summary>
        /// <remarks>Please note that this was intended to be used with the "ADR" property and it is not defined as a V4.0 address format.</remarks>
        [Values("INTL", 8)]
        public static AddressType International
        {
            get { return new AddressType("INTL", 8); }
        }

        /// <summary>
        /// Indicates that the adres is a address has postal delivery capability.
        /// </summary>
        /// <remarks>Please note that this was intended to be used with the "ADR" property and it is not defined as a V4.0 address format.</remarks>
        [Values("POSTAL", 16)]
        public static AddressType Postal
        {
            get { return new AddressType("POSTAL", 16); }
        }

        /// <summary>
        /// Indicates that the adres is a address has parcel delivery capability.
        /// </summary>
        /// <remarks>Please note that this was intended to be used with the "ADR" property and it is not defined as a V4.0 address format.</remarks>
        [Values("PARCEL", 32)]
        public static AddressType Parcel
        {
            get { return new AddressType("PARCEL", 32); }
        }
    }
}
