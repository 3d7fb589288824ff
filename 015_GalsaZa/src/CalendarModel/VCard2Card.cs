/*
 * Wraps a generic card component as a typed vCard by mapping property names such as "UID", "N" or
 * "EMAIL" to wrapper objects over the raw properties kept by VCardComponentBase. Single-valued
 * properties are read with GetFirstProperty and replaced with SetProperty. Repeatable ones are
 * exposed through CreateTextPropertyList, CreateCardPropertyList or CreateMediaPropertyList, each
 * given a factory lambda that picks the wrapper class. New properties come from CreateProperty<T>,
 * which chooses a wrapper by interface type over a fresh raw property. None of the Create*Prop
 * helpers calls SetProperty or Add, so the caller must attach what they return.
 */
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
using Actions;
using Attendees;
using System;

namespace CalendarModel {
    /// <summary>
    /// Represents a vCard as defined by RFC 6350.
    /// 
    /// Detailed description is available here: http://tools.ietf.org/html/rfc6350.
    /// </summary>
    abstract class VCard2Card : VCardComponentBase, ICard2 {
        /// <summary>
        /// Specifies vCard version this class represents.
        /// </summary>
        public static readonly string Version = "4.0";

        //Required properties

        /// <summary>
        /// Default constructor. 
        /// </summary>
        public VCard2Card()
            : base() {
        }

        /// <summary>
        /// Initializes vCard with required properties.
        /// </summary>
        /// <param name="formattedName">Setups formatted name of contact.</param>
        public VCard2Card(string formattedName) {
            // 11.4 VERSION property
            SetVersion(ParameterTypePropertyBase<ExtendibleEnum>.Create(new CaretEscaper()));
            // The text is written through GetVersion after SetVersion has stored the new property,
            // so this line depends on SetVersion having run first; it copies the static Version
            // field, "4.0".
            GetVersion().Text = Version;

            // 6.2.1 FN formatted name property
            var fn = GetFormattedNames().CreateProperty();
            // The FN property is filled here, and the separate Add call below attaches it under
            // the "FN" name through a second list wrapper.
            fn.Text = formattedName;
            GetFormattedNames().Add(fn);
        }

        /// <summary>
        /// 6.7.6 UID Property
        /// </summary>
        public ITextProperty GetUid() {
            // Each call builds a fresh wrapper around the first raw "UID" property, so nothing is
            // cached here; SetUid replaces the property by name.
            return ParameterTypePropertyBase<ExtendibleEnum>.Create(GetFirstProperty("UID"));
        }

        public void SetUid(ITextProperty value) {
            SetProperty("UID", value);
        }

        /// <summary>
        /// 6.2.2 N Property
        /// </summary>
        public IName2 GetName() {
            // Unlike GetUid, this wrapper is given this card as its container; BDAY and REV below
            // follow the same pattern with EventDateProperty.
            return NameProperty2.CreateWithContainer(GetFirstProperty("N"), this);
        }

        public void SetName3(IName2 value) {
            SetProperty("N", value);
        }

        /// <summary>
        /// 6.2.5 BDAY Property
        /// </summary>
        public IDate2 GetBirthDate() {
            return EventDateProperty.CreateWithContainer(GetFirstProperty("BDAY"), this);
        }

        public void SetBirthDate(IDate2 value) {
            SetProperty("BDAY", value);
        }

        //Basic properties

        public ITextPropertyList<IFormattedName2> GetFormattedNames() {
            // Each list getter pairs a vCard property name with a factory that wraps a raw
            // property p. The factory alone decides the wrapper class, so FN, NOTE, TZ, GEO, TITLE
            // and ROLE all use LocationCardProperty even though their element interfaces differ.
            return CreateTextPropertyList<IFormattedName2>("FN",
                (p) => { return LocationCardProperty.Create(p); });
        }

        public ITextPropertyList<IEmail2> GetEmails() {
            return CreateTextPropertyList<IEmail2>("EMAIL",
                (p) => { return LocationEmailProperty.Create(p); });
        }

        public ITextPropertyList<ITelephone2> GetTelephones() {
            return CreateTextPropertyList<ITelephone2>("TEL",
                (p) => { return TelephoneTextProperty.Create(p); });
        }

        /// <summary>
        /// ADR uses CreateCardPropertyList instead of CreateTextPropertyList; ORG and URL are built
        /// the same way.
        /// </summary>
        public ICardPropertyList<IAddress2> GetAddresses() {
            return CreateCardPropertyList<IAddress2>("ADR",
                (p) => { return ExtendedAddressProperty.Create(p); });
        }

        public ITextPropertyList<IAddressLabel2> GetAddressLabels() {
            return CreateTextPropertyList<IAddressLabel2>("LABEL",
                (p) => { return ExtendedAddressLabelProperty.Create(p); });
        }

        public ITextPropertyList<INote2> GetNotes() {
            return CreateTextPropertyList<INote2>("NOTE",
                (p) => { return LocationCardProperty.Create(p); });
        }

        /// <summary>
        /// PHOTO, LOGO, SOUND and KEY all use DataUriMediaProperty, so a change to that wrapper
        /// affects all four lists.
        /// </summary>
        public IMediaPropertyList<IMedia2> GetPhotos() {
            return CreateMediaPropertyList<IMedia2>("PHOTO",
                (p) => { return DataUriMediaProperty.Create(p); });
        }

        public IMediaPropertyList<IMedia2> GetLogos() {
            return CreateMediaPropertyList<IMedia2>("LOGO",
                (p) => { return DataUriMediaProperty.Create(p); });
        }

        public IMediaPropertyList<IMedia2> GetSounds() {
            return CreateMediaPropertyList<IMedia2>("SOUND",
                (p) => { return DataUriMediaProperty.Create(p); });
        }

        public ITextPropertyList<ITimeZone2> GetTimeZones() {
            return CreateTextPropertyList<ITimeZone2>("TZ",
                (p) => { return LocationCardProperty.Create(p); });
        }

        public ITextPropertyList<IGeo2> GetGeos() {
            return CreateTextPropertyList<IGeo2>("GEO",
                (p) => { return LocationCardProperty.Create(p); });
        }

        public ITextPropertyList<ITitle2> GetTitles() {
            return CreateTextPropertyList<ITitle2>("TITLE",
                (p) => { return LocationCardProperty.Create(p); });
        }

        public ITextPropertyList<IMailer2> GetMailers() {
            // MAILER is the only list here that is wrapped by TypedPropertyBase<ExtendibleEnum>.
            return CreateTextPropertyList<IMailer2>("MAILER",
                (p) => { return TypedPropertyBase<ExtendibleEnum>.Create(p); });
        }

        public ITextPropertyList<IRole2> GetRoles() {
            return CreateTextPropertyList<IRole2>("ROLE",
                (p) => { return LocationCardProperty.Create(p); });
        }

        public ICardPropertyList<IOrganization2> GetOrganizations() {
            return CreateCardPropertyList<IOrganization2>("ORG",
                (p) => { return StructuredOrganizationProperty.Create(p); });
        }

        public IDate2 GetRevision() {
            return EventDateProperty.CreateWithContainer(GetFirstProperty("REV"), this);
        }

        public void SetRevision(IDate2 value) {
            SetProperty("REV", value);
        }

        public ICardPropertyList<ICardUriProperty2> GetUrls() {
            return CreateCardPropertyList<ICardUriProperty2>("URL",
                (p) => { return MediaUriProperty.Create(p); });
        }

        //Advanced properties

        public IMediaPropertyList<IMedia2> GetKeys() {
            return CreateMediaPropertyList<IMedia2>("KEY",
                (p) => { return DataUriMediaProperty.Create(p); });
        }

        public ICardPropertyList<ICardUriProperty> GetSources() {
            // SOURCE shares MediaUriProperty with URL, but its elements are typed as
            // ICardUriProperty, not ICardUriProperty2.
            return CreateCardPropertyList<ICardUriProperty>("SOURCE",
                (p) => { return MediaUriProperty.Create(p); });
        }

        public ITextPropertyList<IAgent2> GetAgents() {
            return CreateTextPropertyList<IAgent2>("AGENT",
                (p) => { return AgentV3Property.Create(p); });
        }

        public IProfile2 GetProfile() {
            // PROFILE and SORT-STRING are single-valued and are wrapped by
            // ParameterTypePropertyBase<ExtendibleEnum> with this card as container.
            return ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(GetFirstProperty("PROFILE"), this);
        }

        public void SetProfile(IProfile2 value) {
            SetProperty("PROFILE", value);
        }

        public ITextProperty2 GetSortString() {
            return ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(GetFirstProperty("SORT-STRING"), this);
        }

        public void SetSortString(ITextProperty2 value) {
            SetProperty("SORT-STRING", value);
        }

        /// <summary>
        /// Creates an instance of raw property. Provides methods to work with property’s raw value.
        /// </summary>
        /// <returns>IRawProperty interface of raw property.</returns>
        public override IRawProperty CreateRawProperty() {
            // CreateProperty<T> gets a new CaretEscaper from here on each call. The constructor
            // builds its VERSION property on its own CaretEscaper, so overriding this method does
            // not change that property.
            return new CaretEscaper();
        }

        /// <summary>
        /// Creates instance of a property based on T type.
        /// Creates property only, does not add it to the card.
        /// </summary>
        /// <typeparam name="T">Type of the property to create.</typeparam>
        /// <returns>Instance of property.</returns>
        public override T CreateProperty<T>() {
            // A single raw property is created up front and handed to whichever wrapper the type
            // checks pick; if no check matches, it is dropped and the method throws.
            IRawProperty rawProp = CreateRawProperty();

            var t = typeof(T);

            // Branches are tried in order, and the first interface that T is assignable to wins,
            // so a type that implements several of these interfaces gets the earliest wrapper;
            // reordering the branches changes the result. IBirthPlace4 and IDeathPlace4 both yield
            // RawTextProperty, and the general ITextProperty test comes last. Example:
            // CreateProperty<IKind4>() returns a KindProperty bound to this card, unless IKind4
            // also extends an interface tested above it.
            if (typeof(IName).IsAssignableFrom(t))
                return (T)(object)NameProperty2.CreateWithContainer(rawProp, this);

            else if (typeof(IBirthDate4).IsAssignableFrom(t))
                return (T)(object)BirthDateProperty.CreateWithContainer(rawProp, this);

            else if (typeof(IDeathDate4).IsAssignableFrom(t))
                return (T)(object)DeathDateProperty.CreateWithContainer(rawProp, this);

            else if (typeof(IBirthPlace4).IsAssignableFrom(t))
                return (T)(object)RawTextProperty.CreateWithContainer(rawProp, this);

            else if (typeof(IDeathPlace4).IsAssignableFrom(t))
                return (T)(object)RawTextProperty.CreateWithContainer(rawProp, this);

            else if (typeof(IAnniversary4).IsAssignableFrom(t))
                return (T)(object)AnniversaryProperty.CreateWithContainer(rawProp, this);

            else if (typeof(IGender4).IsAssignableFrom(t))
                return (T)(object)GenderProperty.CreateWithContainer(rawProp, this);

            else if (typeof(IKind4).IsAssignableFrom(t))
                return (T)(object)KindProperty.CreateWithContainer(rawProp, this);

            else if (typeof(ISourceName3).IsAssignableFrom(t))
                return (T)(object)ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(rawProp, this);

            else if (typeof(IProfile2).IsAssignableFrom(t))
                return (T)(object)ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(rawProp, this);

            else if (typeof(IDate).IsAssignableFrom(t))
                return (T)(object)EventDateProperty.CreateWithContainer(rawProp, this);

            else if (typeof(ITextProperty2).IsAssignableFrom(t))
                return (T)(object)ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(rawProp, this);

            else if (typeof(ITextProperty).IsAssignableFrom(t))
                return (T)(object)ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(rawProp, this);

            // This is reached only when T matches none of the interfaces above; the exception
            // names the parameter "T" and carries the type name as the actual value.
            throw new ArgumentOutOfRangeException("T", t.Name, "Can not create a property of this type.");
        }

        override public ITextProperty CreateTextProp(string value) {
            // A null value yields null instead of an empty property, so optional text can be
            // passed straight through and the caller must check the result.
            if (value == null)
                return null;
            // This goes through the CreateProperty<T> dispatch; the property is returned without
            // being added to the card.
            var prop = CreateProperty<ITextProperty>();
            prop.Text = value;
            return prop;
        }

        public IName2 CreateNameProp() {
            return CreateProperty<IName2>();
        }

        public IName2 CreateNameProp(string familyNames, string givenNames,
            string additionalNames, string prefixes, string suffixes) {

            var name = CreateProperty<IName2>();
            // Each name part is passed as a single string; the derived class wraps the parts in
            // one-element arrays for its IName3 form.
            name.SetName(familyNames, givenNames, additionalNames, prefixes, suffixes);
            return name;
        }

        public IDate2 CreateDateProp(DateTime date, DateComponents dateComponents = DateComponents.DateAndTime) {
            var value = CreateProperty<IDate2>();
            // The Date combines the DateTime with the requested components, which default to
            // DateAndTime.
            value.Value = new Date(date, dateComponents);
            return value;
        }

        public ICardMultiProperty2 CreateProperty() {
            // A temporary unnamed list is made only to obtain one element wrapped by
            // TypedPropertyBase<ExtendibleEnum>; the list is neither kept nor returned.
            var list = CreateCardPropertyList<ICardMultiProperty2>(
                    (p) => { return TypedPropertyBase<ExtendibleEnum>.Create(p); });

            ICardMultiProperty2 instance = list.CreateProperty();
            // Container is set before Init is called, so Init runs on an instance already bound to
            // this card; keep this order.
            instance.Container = this;
            instance.Init();

            return instance;
        }
    }
}
