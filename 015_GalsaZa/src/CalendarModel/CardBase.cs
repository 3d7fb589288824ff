using Actions;
using Attendees;
using System;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;

namespace CalendarModel
{
    /// <exclude/>
    internal abstract class CardBase : VCardComponentBase, ICard2, ICard<IDate2, IName2, IFormattedName2, IAddress2, IAddressLabel2, ITelephone2, IEmail2, INote2, IMedia2, IMedia2, IMedia2,
        ITimeZone2, IGeo2, ITitle2, IRole2, INickname, ICategories, IOrganization2, ICardUriProperty2, IMedia2, ICardUriProperty, ICardMultiProperty2, ITextProperty2>, ICollabObject, IComponent
    {

        /// <summary>
        /// Shared by every card built through the formatted-name constructor; changing it changes
        /// the version text written on all of them.
        /// </summary>
        public static readonly string Version = "3.0";

        /// <exclude/>
        public CardBase()
        {
        }

        /// <exclude/>
        public CardBase(string formattedName)
        {
            SetVersion(ParameterTypePropertyBase<ExtendibleEnum>.Create(new TextListEscaper()));
            // The version text is written on the card itself, taken from the shared Version field
            // so every card built through this constructor carries the same value.
            GetVersion().Text = Version;

            // The formatted name is required on a card, so this constructor adds one from the
            // start. The property is created through the FN list, given its text, then added, so
            // the stored value already holds the text.
            IFormattedName2 fn = FormattedNames.CreateProperty();
            fn.Text = formattedName;
            FormattedNames.Add(fn);
        }

        /// <summary>
        /// UID.
        /// <para><c>Multiple occurrence:</c> <c>No</c></para>
        /// </summary>
        new public ITextProperty UID
        {
            // Each read wraps the card's single UID entry in a new wrapper, so two reads give two
            // separate wrapper objects over the same stored entry.
            get { return ParameterTypePropertyBase<ExtendibleEnum>.Create(this.GetSingleProp("UID")); }
            set { SetProp("UID", value); }
        }
        /// <summary>
        /// Name (semicolon delimited).
        /// <para><c>Multiple occurrence:</c> <c>No</c></para>
        /// </summary>
        new public IName2 Name
        {
            // The card is passed as container so edits made through the returned name are tied to
            // this card.
            get { return CompoundNameProperty.CreateWithContainer(this.GetSingleProp("N"), this); }
            set { SetProp("N", value); }
        }

        /// <summary>
        /// Date of birth.
        /// <para>This property specifies the birth date of the object the vCard represents. The property can be specified with varying resolution, such as year, month, and day.</para>
        /// <para>For persons, this would be the person's date of birth.</para>
        /// <para><c>Multiple occurrence:</c> <c>No</c></para>
        /// </summary>
        new public IDate2 BDay
        {
            // Read as a typed date wrapper over the single BDAY entry; the setter stores through
            // the same tag.
            get { return TypedDateProperty.CreateWithContainer(this.GetSingleProp("BDAY"), this); }
            set { SetProp("BDAY", value); }
        }

        /// <summary>
        /// Formatted name(s) – MUST be present in vCard.
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ITextPropertyList<IFormattedName2> FormattedNames
        {
            // The list is built on each read over the FN entries; the factory passed here decides
            // the wrapper type of each item.
            get { return CreateTextPropertyList<IFormattedName2>("FN", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        /// <summary>
        /// E-mail address(es).
        /// <para>This property specifies the electronic mail address for communication with the object the vCard represents.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ITextPropertyList<IEmail2> Emails
        {
            // EMAIL entries use their own factory, so items read from this list are e-mail address
            // wrappers rather than plain text wrappers.
            get { return CreateTextPropertyList<IEmail2>("EMAIL", EmailAddressProperty.Create); }
        }

        /// <summary>
        /// Telephone number(s).
        /// <para>This property specifies the telephone number for telephony communication with the object the vCard represents.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ITextPropertyList<ITelephone2> Telephones
        {
            // TEL entries are wrapped by the telephone factory given here; a different factory
            // would change the type of every item in the list.
            get { return CreateTextPropertyList<ITelephone2>("TEL", HomeTelephoneAltProperty.Create); }
        }

        /// <summary>
        /// Delivery address(es).
        /// <para>This property is a structured representation of the parts that make up a complete, appropriate, address for the object the vCard represents. 
        /// The structure follows the format in which such addresses appear on mailing labels with address components separated by semicolons.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ICardPropertyList<IAddress2> Addresses
        {
            // ADR is a card property list, not a text list, because an address is structured into
            // semicolon-separated parts.
            get { return CreateCardPropertyList<IAddress2>("ADR", AddressProperty.Create); }
        }

        /// <summary>
        /// Delivery label(s).
        /// <para>This property is used to render a delivery address for mailing. 
        /// It represents the delivery address as a single text value that can be fed directly to a formatter.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ITextPropertyList<IAddressLabel2> AddressLabels
        {
            get { return CreateTextPropertyList<IAddressLabel2>("LABEL", ExtendedAddressLabelProperty.Create); }
        }

        /// <summary>
        /// Notes(s).
        /// <para>This property specifies supplemental information or a comment that is associated with the vCard.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ITextPropertyList<INote2> Notes
        {
            get { return CreateTextPropertyList<INote2>("NOTE", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        /// <summary>
        /// Photo.
        /// <para>This property specifies an image of the object the vCard represents.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public IMediaPropertyList<IMedia2> Photos
        {
            // Photos, logos, sounds and keys all share the media list and URI media factory; only
            // the tag differs.
            get { return CreateMediaPropertyList<IMedia2>("PHOTO", UriMediaProperty.Create); }
        }

        /// <summary>
        /// Logo.
        /// <para>This property specifies an image or graphic of an organizational logo associated with the object the vCard represents.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public IMediaPropertyList<IMedia2> Logos
        {
            get { return CreateMediaPropertyList<IMedia2>("LOGO", UriMediaProperty.Create); }
        }

        /// <summary>
        /// Sound.
        /// <para>This property specifies a digital sound content information that annotates some aspect of the vCard. This property is often used to specify the proper pronunciation of the name property value of the vCard.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public IMediaPropertyList<IMedia2> Sounds
        {
            get { return CreateMediaPropertyList<IMedia2>("SOUND", UriMediaProperty.Create); }
        }

        /// <summary>
        /// Time zone(s).
        /// <para>This property specifies information related to the time zone of the object the vCard represents.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ITextPropertyList<ITimeZone2> TimeZones
        {
            get { return CreateTextPropertyList<ITimeZone2>("TZ", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        /// <summary>
        /// Geographic position(s).
        /// <para>This property specifies information related to the global positioning of the object the vCard represents.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ITextPropertyList<IGeo2> Geos
        {
            get { return CreateTextPropertyList<IGeo2>("GEO", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        /// <summary>
        /// Job title(s).
        /// <para>This property specifies the position or job of the object the vCard represents.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ITextPropertyList<ITitle2> Titles
        {
            get { return CreateTextPropertyList<ITitle2>("TITLE", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        /// <summary>
        /// Mailer(s).
        /// <para>This property specifies the type of electronic mail software that is used by the individual associated with the vCard.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ITextPropertyList<IMailer2> Mailers
        {
            get { return CreateTextPropertyList<IMailer2>("MAILER", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        /// <summary>
        /// Role(s).
        /// <para>This property specifies information concerning the role, occupation, or business category of the object the vCard represents.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ITextPropertyList<IRole2> Roles
        {
            get { return CreateTextPropertyList<IRole2>("ROLE", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        /// <summary>
        /// Organization(s).
        /// <para>This property specifies the organizations to which the vCard object is associated. 
        /// The property is based on the X.520 Organization Name attribute [CCITT.X520.1988] and the X.520 Organization Unit attribute [CCITT.X520.1988].</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ICardPropertyList<IOrganization2> Organizations
        {
            // ORG is also a structured card property list, like ADR, so an organization value can
            // hold several parts.
            get { return CreateCardPropertyList<IOrganization2>("ORG", OrganizationNameProperty.Create); }
        }

        /// <summary>
        /// Revision.
        /// <para>This property specifies revision information about the current vCard.</para>
        /// <para><c>Multiple occurrence:</c> <c>No</c></para>
        /// </summary>
        new public IDate2 Rev
        {
            // REV uses the same typed date wrapper as BDAY, so both take values of the Date type.
            get { return TypedDateProperty.CreateWithContainer(this.GetSingleProp("REV"), this); }
            set { SetProp("REV", value); }
        }

        /// <summary>
        /// URL(s).
        /// <para>This property specifies a uniform resource locator associated with the object the vCard represents.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ICardPropertyList<ICardUriProperty2> Urls
        {
            // URL and SOURCE entries both use the URI factory, so their items expose a URI value
            // rather than free text.
            get { return CreateCardPropertyList<ICardUriProperty2>("URL", UriAltProperty.Create); }
        }

        /// <summary>
        /// Public key(s)
        /// <para>This property specifies a public key or authentication certificate associated with the object that the vCard represents.</para> 
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public IMediaPropertyList<IMedia2> PublicKeys
        {
            get { return CreateMediaPropertyList<IMedia2>("KEY", UriMediaProperty.Create); }
        }

        /// <summary>
        /// Source(s)
        /// <para>This property identifies the source of directory information contained with the directory entry associated with the vCard.</para>
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ICardPropertyList<ICardUriProperty> Sources
        {
            get { return CreateCardPropertyList<ICardUriProperty>("SOURCE", UriAltProperty.Create); }
        }

        /// <summary>
        /// Agent(s).
        /// This property is a circumstance of use for the vCard 3.0 directory standard that allows one vCard to represent another.
        /// <para><c>Multiple occurrence:</c> <c>Yes</c></para>
        /// </summary>
        new public ITextPropertyList<IAgent2> Agents
        {
            // Agent entries use a factory of their own for this card version rather than the plain
            // text factory.
            get { return CreateTextPropertyList<IAgent2>("AGENT", AgentV3Property.Create); }
        }

        /// <summary>
        /// PROFILE
        /// This property denotes that a vCard corresponds to an object having a public identity. 
        /// This is the same information as would be present in a directory, such as an X.500 directory information tree.
        /// <para><c>Multiple occurrence:</c> <c>No</c></para>
        /// </summary>
        new public IProfile2 Profile
        {
            // PROFILE is a single entry; reading wraps whatever entry exists under that tag.
            get { return ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(this.GetSingleProp("PROFILE"), this); }
            set { SetProp("PROFILE", value); }
        }

        /// <summary>
        /// SORT-STRING
        /// <para>This property specifies the string to be used for national-language-specific sorting.
        /// The actual sorting algorithm used is application defined.
        /// Examples would include first name, last name sorting for most Western languages, or the consonant sorting used for writings based on the Hangul alphabet.</para>
        /// <para><c>Multiple occurrence:</c> <c>No</c></para>
        /// </summary>
        new public ITextProperty2 SortString
        {
            // SORT-STRING is read and written under its hyphenated tag; the property name differs
            // from the tag, so renaming one does not rename the other.
            get { return ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(this.GetSingleProp("SORT-STRING"), this); }
            set { SetProp("SORT-STRING", value); }
        }

        /// <summary>
        /// Every raw property made for this card is a TextListEscaper, whatever typed wrapper is
        /// later put around it.
        /// </summary>
        public override IRawProperty CreateRawProperty()
        {
            return new TextListEscaper();
        }

        /// <exclude/>
        public override T CreateProperty<T>()
        {
            // A fresh raw property is made before the type is examined, and every branch wraps
            // this same object with the card as its container. The result is tied to this card but
            // is not yet in its property collection.
            IRawProperty p = this.CreateRawProperty();
            Type t = typeof(T);
            // The name check comes first, so any requested type assignable to IName is built as a
            // compound name, even if it is also a text property.
            if (typeof(IName).IsAssignableFrom(t)) return (T)(object)CompoundNameProperty.CreateWithContainer(p, this);
            if (typeof(ISourceName3).IsAssignableFrom(t)) return (T)(object)ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(p, this);
            if (typeof(IProfile2).IsAssignableFrom(t)) return (T)(object)ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(p, this);
            if (typeof(IDate).IsAssignableFrom(t)) return (T)(object)TypedDateProperty.CreateWithContainer(p, this);
            // ITextProperty2 is tested before ITextProperty so a request for the richer interface
            // is handled by its own branch rather than the more general one below.
            if (typeof(ITextProperty2).IsAssignableFrom(t)) return (T)(object)ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(p, this);
            if (typeof(ITextProperty).IsAssignableFrom(t)) return (T)(object)ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(p, this);
            // Each check runs in order and the first interface the requested type can be assigned
            // to decides the wrapper, so reordering these lines can change which wrapper a type
            // that implements several of these interfaces receives. Any type not matched by a
            // branch ends here with ArgumentOutOfRangeException naming the type.
            throw new ArgumentOutOfRangeException("T", t.Name, "Can not create a property of this type.");
        }

        /// <summary>
        /// Create new property object.
        /// The property will not be added to the card object's collection of the properties. Assign the property to the card to add.
        /// Please note that when you assign the property to the multi-occurring property of card object you assign a copy of the created object, 
        /// not a reference to the initially created object.
        /// </summary>
        /// <param name="text">Property text.</param>
        /// <returns>Property created.</returns>
        public override ITextProperty CreateTextProp(string text)
        {
            // A null text gives null rather than a property with empty text, so callers must check
            // the result before assigning it.
            if (text == null) return null;
            // The property comes from CreateProperty, so it is bound to this card but not added;
            // assigning it to the card is what stores it.
            ITextProperty p = this.CreateProperty<ITextProperty>();
            p.Text = text;
            return p;
        }

        /// <summary>
        /// Creates object implementing <see cref="IName"/> interface. 
        /// You can get a name of the contact specified in the Text returned by the <see cref="IName.Text"/>. 
        /// Use the <see cref="IName.SetName"/> method of this component to format the name from name parts.
        /// The property will not be added to the card object's collection of the properties.
        /// </summary>
        public IName2 CreateNameProp()
        {
            // The name is built by CreateProperty and is not added to the card until assigned.
            return this.CreateProperty<IName2>();
        }

        /// <summary>
        /// Creates object implementing <see cref="IName2"/> interface. 
        /// The property will not be added to the card object's collection of the properties. Assign the property to the card to add.
        /// Please note that when you assign the property to the multi-occurring property of card object
        /// you assign a copy of the created object, not a reference to the initially created object.
        /// </summary>
        /// <param name="lastName">Last name(s)</param>
        /// <param name="firstName">First name(s)</param>
        /// <param name="middleName">Middle name(s)</param>
        /// <param name="namePrefix">Name title prefix(es)</param>
        /// <param name="nameSuffix">Name title suffix(es)</param>
        public IName2 CreateNameProp(string lastName, string firstName, string middleName, string namePrefix, string nameSuffix)
        {
            IName2 p = this.CreateProperty<IName2>();
            // The five parts are combined into the name's text by SetName, in the order last,
            // first, middle, prefix, suffix.
            p.SetName(lastName, firstName, middleName, namePrefix, nameSuffix);
            return p;
        }

        /// <summary>
        /// Generates new value, sets it to the property and creates new property object.
        /// The property will not be added to the card object's collection of the properties. Assign the property to the card to add.
        /// Please note that when you assign the property to the multi-occurring property of card object you assign a copy of the created object, 
        /// not a reference to the initially created object.
        /// </summary>
        /// <param name="dateAndTime">Date and time.</param>
        /// <param name="dateComponents">Date components to use in property value.</param>
        public IDate2 CreateDateProp(DateTime dateAndTime, DateComponents dateComponents = DateComponents.DateAndTime)
        {
            // The property is bound to this card but stays outside the card's properties until
            // assigned.
            IDate2 p = this.CreateProperty<IDate2>();
            (p as IDate).Value = new Date(dateAndTime, dateComponents) ;
            // With the default DateAndTime both date and time parts are kept; passing fewer
            // components limits what the value holds.
            return p;
        }

        /// <exclude/>
        public ICardMultiProperty2 CreateProperty() {

            // The list is built here only as a factory for one new property; the property is not
            // added to that list. Its Container is set before Init so Init runs with the card
            // already attached.
            ICardMultiProperty2 p = CreateCardPropertyList<ICardMultiProperty2>(TypedPropertyBase<ExtendibleEnum>.Create).CreateProperty();
            p.Container = this;
            p.Init();
            return p;
        }
    }
}
