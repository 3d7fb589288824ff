/*
 * Extends the vCard wrapper with an ICard3 surface. Most getters reuse the base property names but
 * are declared with new and return lists or values typed to the "3" interfaces, often with a
 * different wrapper factory. Because these members hide the base ones rather than override them, a
 * call made through a VCard2Card reference still runs the base member and gets the base wrapper.
 * The class adds accessors for CATEGORIES, NICKNAME, CLASS, IMPP and NAME. Its name constructors
 * write an N property after the base constructor has set VERSION and FN.
 */
using System;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
using Attendees;

namespace CalendarModel {
    /// <summary>
    /// Represents a vCard as defined by RFC 6350.
    /// 
    /// Detailed description is available here: http://tools.ietf.org/html/rfc6350.
    /// </summary>
    abstract class Version40Constants : VCard2Card, ICard3 {

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Version40Constants()
            : base() {

        }

        /// <summary>
        /// Initializes vCard with required properties.
        /// </summary>
        /// <param name="formattedName">Setups formatted name of contact.</param>
        public Version40Constants(string formattedName)
            : base(formattedName) {

        }

        /// <summary>
        /// Initializes contact with Name property.
        /// </summary>
        /// <param name="formattedName">Setups formatted name of contact.</param>
        public Version40Constants(string formattedName, string familyNames, string givenNames,
            string additionalNames, string prefixes, string suffixes)
            : this(formattedName) {

            // N must be written before GetName runs, because GetName re-reads the first "N"
            // property. Each single string becomes a one-element array, so a null part becomes an
            // array holding null rather than an empty array.
            WriteName(CreateProperty<IName3>());
            GetName().SetName(new string[] { familyNames }, new string[] { givenNames }, new string[] { additionalNames },
                new string[] { prefixes }, new string[] { suffixes });
        }

        /// <summary>
        /// Initializes contact with Name property.
        /// </summary>
        /// <param name="formattedName">Setups formatted name of contact.</param>
        public Version40Constants(string formattedName, string[] familyNames, string[] givenNames,
            string[] additionalNames, string[] prefixes, string[] suffixes)
            : this(formattedName) {

            WriteName(CreateProperty<IName3>());
            // The arrays are passed as given, so several family or given names can be set at once;
            // this relies on the base CreateProperty<T> dispatch producing a wrapper for IName3.
            GetName().SetName(familyNames, givenNames, additionalNames, prefixes, suffixes);
        }

        /// <summary>
        /// Typed wrapper for Name property.
        /// </summary>
        public new IName3 GetName() {
            // This hides the base GetName and returns the same NameProperty2 wrapper over the
            // first "N" property, typed as IName3.
            return NameProperty2.CreateWithContainer(GetFirstProperty("N"), this);
        }

        public void WriteName(IName3 value) {
            SetProperty("N", value);
        }

        /// <summary>
        ///  6.2.5 BDAY Property
        /// </summary>
        public IDate3 ReadBirthDate() {
            // Reads the same "BDAY" property as the base GetBirthDate, typed as IDate3;
            // WriteBirthDate replaces it by name.
            return EventDateProperty.CreateWithContainer(GetFirstProperty("BDAY"), this);
        }

        public void WriteBirthDate(IDate3 value) {
            SetProperty("BDAY", value);
        }

        //Basic properties

        public new ITextPropertyList<IFormattedName3> GetFormattedNames() {
            // This uses the same "FN" name as the base getter but wraps it with
            // ParameterTypePropertyBase<ExtendibleEnum> instead of LocationCardProperty. Elements
            // seen through this class and through a VCard2Card reference therefore come from
            // different wrappers. NOTE, TZ, GEO, TITLE and ROLE change their wrapper in the same
            // way.
            return CreateTextPropertyList<IFormattedName3>("FN",
                (p) => { return ParameterTypePropertyBase<ExtendibleEnum>.Create(p); });
        }

        public new ITextPropertyList<IEmail3> GetEmails() {
            // EMAIL, TEL, ADR and LABEL keep the base factories and only change the element
            // interface.
            return CreateTextPropertyList<IEmail3>("EMAIL",
                (p) => { return LocationEmailProperty.Create(p); });
        }

        public new ITextPropertyList<ITelephone3> GetTelephones() {
            return CreateTextPropertyList<ITelephone3>("TEL",
                (p) => { return TelephoneTextProperty.Create(p); });
        }

        public new ICardPropertyList<IAddress3> GetAddresses() {
            return CreateCardPropertyList<IAddress3>("ADR",
                (p) => { return ExtendedAddressProperty.Create(p); });
        }

        public new ITextPropertyList<IAddressLabel3> GetAddressLabels() {
            return CreateTextPropertyList<IAddressLabel3>("LABEL",
                (p) => { return ExtendedAddressLabelProperty.Create(p); });
        }

        public new ITextPropertyList<INote3> GetNotes() {
            return CreateTextPropertyList<INote3>("NOTE",
                (p) => { return ParameterTypePropertyBase<ExtendibleEnum>.Create(p); });
        }

        public ICardPropertyList<ICategories3> ReadCategories() {
            // CATEGORIES and NICKNAME share LocationCategoriesProperty and are built as card
            // lists, not text lists.
            return CreateCardPropertyList<ICategories3>("CATEGORIES",
                (p) => { return LocationCategoriesProperty.Create(p); });
        }

        public ICardPropertyList<INickname3> ReadNicknames() {
            return CreateCardPropertyList<INickname3>("NICKNAME",
                (p) => { return LocationCategoriesProperty.Create(p); });
        }

        public new IMediaPropertyList<IMedia3> GetPhotos() {
            return CreateMediaPropertyList<IMedia3>("PHOTO",
                (p) => { return DataUriMediaProperty.Create(p); });
        }

        public new IMediaPropertyList<IMedia3> GetLogos() {
            return CreateMediaPropertyList<IMedia3>("LOGO",
                (p) => { return DataUriMediaProperty.Create(p); });
        }

        public new IMediaPropertyList<IMedia3> GetSounds() {
            return CreateMediaPropertyList<IMedia3>("SOUND",
                (p) => { return DataUriMediaProperty.Create(p); });
        }

        public new ITextPropertyList<ITimeZone3> GetTimeZones() {
            return CreateTextPropertyList<ITimeZone3>("TZ",
                (p) => { return ParameterTypePropertyBase<ExtendibleEnum>.Create(p); });
        }

        public new ITextPropertyList<IGeo3> GetGeos() {
            return CreateTextPropertyList<IGeo3>("GEO",
                (p) => { return ParameterTypePropertyBase<ExtendibleEnum>.Create(p); });
        }

        public new ITextPropertyList<ITitle3> GetTitles() {
            return CreateTextPropertyList<ITitle3>("TITLE",
                (p) => { return ParameterTypePropertyBase<ExtendibleEnum>.Create(p); });
        }

        public ITextPropertyList<IClass3> ReadClasses() {
            // CLASS and MAILER use ParameterTypePropertyBase<ExtendibleEnum>, whereas the base
            // class wraps MAILER with TypedPropertyBase.
            return CreateTextPropertyList<IClass3>("CLASS",
                (p) => { return ParameterTypePropertyBase<ExtendibleEnum>.Create(p); });
        }

        public ITextPropertyList<IMailer3> ReadMailers() {
            return CreateTextPropertyList<IMailer3>("MAILER",
                (p) => { return ParameterTypePropertyBase<ExtendibleEnum>.Create(p); });
        }

        public ITextPropertyList<IInstantMessenger3> ReadInstantMessengers() {
            // IMPP is the only list in this class wrapped by RawTextProperty.
            return CreateTextPropertyList<IInstantMessenger3>("IMPP",
                (p) => { return RawTextProperty.Create(p); });
        }

        public new ITextPropertyList<IRole3> GetRoles() {
            return CreateTextPropertyList<IRole3>("ROLE",
                (p) => { return ParameterTypePropertyBase<ExtendibleEnum>.Create(p); });
        }

        public new ICardPropertyList<IOrganization3> GetOrganizations() {
            return CreateCardPropertyList<IOrganization3>("ORG",
                (p) => { return StructuredOrganizationProperty.Create(p); });
        }

        public new IDate3 GetRevision() {
            // Same "REV" property and EventDateProperty wrapper as the base GetRevision, typed as
            // IDate3.
            return EventDateProperty.CreateWithContainer(GetFirstProperty("REV"), this);
        }

        public void WriteRevision(IDate3 value) {
            SetProperty("REV", value);
        }

        public new ICardPropertyList<ICardUriProperty3> GetUrls() {
            return CreateCardPropertyList<ICardUriProperty3>("URL",
                (p) => { return MediaUriProperty.Create(p); });
        }

        //Advanced properties

        public new IMediaPropertyList<IMedia3> GetKeys() {
            return CreateMediaPropertyList<IMedia3>("KEY",
                (p) => { return DataUriMediaProperty.Create(p); });
        }

        public ITextPropertyList<IAgent3> ReadAgents() {
            return CreateTextPropertyList<IAgent3>("AGENT",
                (p) => { return AgentV3Property.Create(p); });
        }

        public ICardPropertyList<ICardUriProperty3> ReadSources() {
            return CreateCardPropertyList<ICardUriProperty3>("SOURCE",
                (p) => { return MediaUriProperty.Create(p); });
        }

        public ISourceName3 ReadSourceName() {
            // The property name here is "NAME", which is separate from the "N" used by GetName and
            // WriteName.
            return ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(GetFirstProperty("NAME"), this);
        }

        public void WriteSourceName(ISourceName3 value) {
            SetProperty("NAME", value);
        }

        public IProfile3 ReadProfile() {
            // ReadProfile and ReadSortString read the same "PROFILE" and "SORT-STRING" properties,
            // with the same wrapper class, as the base GetProfile and GetSortString.
            return ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(GetFirstProperty("PROFILE"), this);
        }

        public void WriteProfile(IProfile3 value) {
            SetProperty("PROFILE", value);
        }

        public ITextProperty3 ReadSortString() {
            return ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(GetFirstProperty("SORT-STRING"), this);
        }

        public void WriteSortString(ITextProperty3 value) {
            SetProperty("SORT-STRING", value);
        }

        //Create methods

        public new IName3 CreateNameProp() {
            // Both this and the base CreateNameProp go through the single CreateProperty<T>
            // dispatch; here it is asked for IName3.
            return CreateProperty<IName3>();
        }

        public new IName3 CreateNameProp(string familyNames, string givenNames,
            string additionalNames, string prefixes, string suffixes) {

            var name = CreateProperty<IName3>();
            // The parts are wrapped in one-element arrays as in the five-string constructor, so a
            // null argument becomes an array containing null.
            name.SetName(new string[] { familyNames }, new string[] { givenNames }, new string[] { additionalNames },
                new string[] { prefixes }, new string[] { suffixes });
            return name;
        }

        public new IDate3 CreateDateProp(DateTime date, DateComponents dateComponents = DateComponents.DateAndTime) {
            var value = CreateProperty<IDate3>();
            // Same as the base CreateDateProp, but the dispatch is asked for IDate3; the result is
            // not attached to the card.
            value.Value = new Date(date, dateComponents);
            return value;
        }

        public new ICardMultiProperty3 CreateProperty() {
            // The base version builds its element with TypedPropertyBase; this one uses
            // ParameterTypePropertyBase<ExtendibleEnum>, and the temporary list is dropped once
            // one element is taken.
            var list = CreateCardPropertyList<ICardMultiProperty3>(
                    (p) => { return ParameterTypePropertyBase<ExtendibleEnum>.Create(p); });

            ICardMultiProperty3 instance = list.CreateProperty();
            // Container is set before Init, in the same order as the base method.
            instance.Container = this;
            instance.Init();

            return instance;
        }

        /// <summary>
        /// A separate static field with the same "4.0" text as the inherited Version; changing one
        /// does not change the other.
        /// </summary>
        public static readonly string VersionText = "4.0";
    }
}
