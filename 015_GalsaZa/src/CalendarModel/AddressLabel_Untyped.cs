/*
 * Two wrappers over a raw address label property: one for IAddressLabel2 on TypedPropertyBase and
 * one for IAddressLabel3 on ParameterTypePropertyBase. Both hand their base the same four
 * AddressType values, International, Work, Postal and Parcel, and are built from outside through
 * their static Create methods, since the constructors are protected.
 */
using GalsaZa.Collab;
using GalsaZa.Collab.Card;

namespace CalendarModel
{
    internal class AddressLabelProperty : TypedPropertyBase<AddressType>, IAddressLabel2
    {
        protected AddressLabelProperty(IRawProperty rawProperty)
            : base(rawProperty, AddressType.International, AddressType.Work, AddressType.Postal, AddressType.Parcel)
        {
        }

        internal static AddressLabelProperty Create(IRawProperty rawProperty)
        {
            return new AddressLabelProperty(rawProperty);
        }
    }
}

namespace CalendarModel
{
    internal class ExtendedAddressLabelProperty : ParameterTypePropertyBase<AddressType>, IAddressLabel3
    {
        protected ExtendedAddressLabelProperty(IRawProperty rawProperty)
            : base(rawProperty, AddressType.International, AddressType.Work, AddressType.Postal, AddressType.Parcel)
        {
        }

        public static ExtendedAddressLabelProperty Create(IRawProperty rawProperty)
        {
            return new ExtendedAddressLabelProperty(rawProperty);
        }
    }
}
