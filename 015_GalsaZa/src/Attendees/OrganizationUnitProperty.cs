/*
 * Groups several thin card property wrappers that all delegate to an IRawProperty handed in
 * through a static Create factory. The three organization variants keep no value of their own.
 * Each builds a StructuredValueAccessor over the same raw property, so reads and writes go
 * straight to its structured value, with the first element as the name or unit and the rest as
 * sub-names or sub-units. The telephone variants pass a one-element Home type array to their base
 * constructors, and RelatedProperty exposes the raw value unchanged.
 */
namespace Attendees
{
    using Actions;
    using CalendarModel;
    using CalendarValues;
    using GalsaZa.Collab;
    using GalsaZa.Collab.Card;

    /// <summary>
    /// Organization wrapper on the typed base; units map onto the structured value, so units
    /// ["Acme", "Sales"] give unit "Acme" and sub-units ["Sales"].
    /// </summary>
    internal class OrganizationUnitProperty : TypedPropertyBase<ExtendibleEnum>,
        IOrganization2, IOrganization, IListProperty, IProperty, ICardMultiProperty,
        ICardMultiProperty2, ICardProperty2, ILanguage
    {
        /// <summary>
        /// Shares the raw property passed to the base, so accessor writes land on the property this
        /// wrapper represents.
        /// </summary>
        private StructuredValueAccessor accessor;

        protected OrganizationUnitProperty(IRawProperty rawProperty)
            : base(rawProperty)
        {
            accessor = new StructuredValueAccessor(rawProperty);
        }

        public static OrganizationUnitProperty Create(IRawProperty rawProperty)
        {
            return new OrganizationUnitProperty(rawProperty);
        }

        public void Init()
        {
            // Starts with an empty raw value, where OrganizationNameProperty starts with ";".
            this.GetRawProperty().RawValue = "";
        }

        public string[] GetUnits()
        {
            return accessor.GetStructuredValue();
        }

        public void SetUnits(string[] value)
        {
            accessor.SetStructuredValue(value);
        }

        public string GetUnit()
        {
            return accessor.GetFirstValue();
        }

        public void SetUnit(string value)
        {
            // Only the first element is replaced; an empty structured value grows to one element.
            accessor.SetFirstValue(value);
        }

        public string[] GetSubUnits()
        {
            // Returns null, not an empty array, when there is at most one element.
            return accessor.GetSubValues();
        }

        public void SetSubUnits(string[] value)
        {
            // Keeps the current unit in front of the given sub-units; the array must not be null.
            accessor.SetSubValues(value);
        }
    }

    /// <summary>
    /// Same accessor layout as the unit wrapper but on the parameter-type base, with names in place
    /// of units.
    /// </summary>
    internal class OrganizationNameProperty : ParameterTypePropertyBase<ExtendibleEnum>,
        IOrganization3, IOrganization, IListProperty, IProperty, ICardMultiProperty,
        ICardMultiProperty3, ICardProperty3, ILanguage, IOrganization2, ICardMultiProperty2, ICardProperty2
    {
        private StructuredValueAccessor accessor;

        protected OrganizationNameProperty(IRawProperty rawProperty)
            : base(rawProperty)
        {
            accessor = new StructuredValueAccessor(rawProperty);
        }

        public static OrganizationNameProperty Create(IRawProperty rawProperty)
        {
            return new OrganizationNameProperty(rawProperty);
        }

        public void Init()
        {
            // Starts with the raw text ";" rather than an empty string.
            this.GetRawProperty().RawValue = ";";
        }

        public string[] GetNames()
        {
            return accessor.GetStructuredValue();
        }

        public void SetNames(string[] value)
        {
            accessor.SetStructuredValue(value);
        }

        public string GetName()
        {
            return accessor.GetFirstValue();
        }

        public void SetName(string value)
        {
            accessor.SetFirstValue(value);
        }

        public string[] GetSubNames()
        {
            return accessor.GetSubValues();
        }

        public void SetSubNames(string[] value)
        {
            accessor.SetSubValues(value);
        }
    }

    /// <summary>
    /// Structured organization on the extended base, typed by LocationType4 and declaring sort-as
    /// support; it has no Init, so its raw value starts as given.
    /// </summary>
    internal class StructuredOrganizationProperty : ExtendedPropertyBase<LocationType4>,
        IOrganization4, IOrganization, IListProperty, IProperty, ICardMultiProperty,
        ITypedProperty<LocationType4>, ICardMultiProperty4, ILanguage, ISortAs4,
        IOrganization3, ICardMultiProperty3, ICardProperty3, IOrganization2, ICardMultiProperty2, ICardProperty2
    {
        private StructuredValueAccessor accessor;

        protected StructuredOrganizationProperty(IRawProperty rawProperty)
            : base(rawProperty)
        {
            accessor = new StructuredValueAccessor(rawProperty);
        }

        public static StructuredOrganizationProperty Create(IRawProperty rawProperty)
        {
            return new StructuredOrganizationProperty(rawProperty);
        }

        public string[] GetNames()
        {
            return accessor.GetStructuredValue();
        }

        public void SetNames(string[] value)
        {
            accessor.SetStructuredValue(value);
        }

        public string GetName()
        {
            return accessor.GetFirstValue();
        }

        public void SetName(string value)
        {
            accessor.SetFirstValue(value);
        }

        public string[] GetSubNames()
        {
            return accessor.GetSubValues();
        }

        public void SetSubNames(string[] value)
        {
            accessor.SetSubValues(value);
        }
    }

    /// <summary>
    /// Relation wrapper whose value is the raw text itself, typed by RelationshipsType4.
    /// </summary>
    internal class RelatedProperty : ExtendedPropertyBase<RelationshipsType4>,
        IRelated4, ITextMultiProperty, ITextProperty, IProperty, ICardMultiProperty,
        ICardUriProperty, IUriProperty, ITypedProperty<RelationshipsType4>, ICardMultiProperty4
    {
        protected RelatedProperty(IRawProperty rawProperty)
            : base(rawProperty)
        {
        }

        public static RelatedProperty Create(IRawProperty rawProperty)
        {
            return new RelatedProperty(rawProperty);
        }

        public string GetRelationValue()
        {
            // Returns the raw value as stored, without parsing it as a URI or text.
            var rawVal = this.GetRawProperty().RawValue;
            return rawVal;
        }

        public void SetRelationValue(string newVal)
        {
            this.GetRawProperty().RawValue = newVal;
        }
    }

    /// <summary>
    /// The telephone wrappers below have no members of their own beyond the factory; they differ
    /// only in base class and the interfaces they declare.
    /// </summary>
    internal class HomeTelephoneProperty : TypedPropertyBase<TelephoneType>,
        ITelephone2, ITelephone, ITextMultiProperty, ITextProperty, IProperty, ICardMultiProperty,
        ITypedProperty<TelephoneType>, ICardMultiProperty2, ICardProperty2, ILanguage
    {
        /// <summary>
        /// Hands the base a one-element type array holding Home.
        /// </summary>
        protected HomeTelephoneProperty(IRawProperty rawProperty)
            : base(rawProperty, new TelephoneType[] { TelephoneType.Home })
        {
        }

        public static HomeTelephoneProperty Create(IRawProperty rawProperty)
        {
            return new HomeTelephoneProperty(rawProperty);
        }
    }

    internal class HomeTelephoneAltProperty : ParameterTypePropertyBase<TelephoneType>,
        ITelephone3, ITelephone, ITextMultiProperty, ITextProperty, IProperty, ICardMultiProperty,
        ITypedProperty<TelephoneType>, ICardMultiProperty3, ICardProperty3, ILanguage,
        ITelephone2, ICardMultiProperty2, ICardProperty2
    {
        protected HomeTelephoneAltProperty(IRawProperty rawProperty)
            : base(rawProperty, new TelephoneType[] { TelephoneType.Home })
        {
        }

        public static HomeTelephoneAltProperty Create(IRawProperty rawProperty)
        {
            return new HomeTelephoneAltProperty(rawProperty);
        }
    }

    /// <summary>
    /// The one telephone wrapper that adds text access, through the raw property's TextValue rather
    /// than RawValue.
    /// </summary>
    internal class TelephoneTextProperty : ExtendedPropertyBase<TelephoneType>,
        ITelephone4, ITelephone, ITextMultiProperty, ITextProperty, IProperty, ICardMultiProperty,
        ITypedProperty<TelephoneType>, ICardMultiProperty4, ITelephone3, ICardMultiProperty3, ICardProperty3,
        ILanguage, ITelephone2, ICardMultiProperty2, ICardProperty2
    {
        protected TelephoneTextProperty(IRawProperty rawProperty)
            : base(rawProperty, new TelephoneType[] { TelephoneType.Home })
        {
        }

        public static TelephoneTextProperty Create(IRawProperty rawProperty)
        {
            return new TelephoneTextProperty(rawProperty);
        }

        public string GetTextValue()
        {
            var val = this.GetRawProperty().TextValue;
            return val;
        }

        public void SetTextValue(string newVal)
        {
            // A null value removes the property instead of storing null; any other string,
            // including an empty one, is written.
            if (newVal == null)
            {
                this.Remove();
            }
            else
            {
                this.GetRawProperty().TextValue = newVal;
            }
        }
    }
}
