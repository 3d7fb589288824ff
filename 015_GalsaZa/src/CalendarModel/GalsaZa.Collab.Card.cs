/*
 * Exposes vCard 2.1 and 3.0 cards as typed, named accessors over a property store inherited from
 * the base classes. Single-valued getters look up the first raw property under a vCard name such
 * as "N" or "BDAY" and wrap it in a typed object bound to this card as its container. Setters hand
 * the value back to the store with SetProperty under the same name. List accessors build a list
 * over one property name, with a factory delegate that wraps each entry. The Create* helpers build
 * new typed properties, and in the 2.1 card they all go through CreateProperty<T>, which starts
 * from the raw property type that CreateRawProperty chooses.
 */
using System;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
using Actions;
using Attendees;

namespace CalendarModel
{
    internal class VCard21Card : VCardComponentBase, ICard2, ICard<IDate2, IName2, IFormattedName2, IAddress2, IAddressLabel2, ITelephone2, IEmail2, INote2, IMedia2, IMedia2, IMedia2, ITimeZone2, IGeo2, ITitle2, IRole2, INickname, ICategories, IOrganization2, ICardUriProperty2, IMedia2, ICardUriProperty, ICardMultiProperty2, ITextProperty2>, ICollabObject, IComponent
    {
        /// <summary>
        /// Text written into the version property by the five-part constructor; being static
        /// readonly, it is the same for every 2.1 card.
        /// </summary>
        public static readonly string Version = "2.1";

        /// <summary>
        /// Sets no version or name, so a card built this way has none of these properties until
        /// they are added.
        /// </summary>
        public VCard21Card()
        {
        }

        public VCard21Card(string family, string given, string additional, string prefix, string suffix)
        {
            // The version property has to be stored before GetVersion can return it for the Text
            // assignment on the next line.
            SetVersion(CreateProperty<ITextProperty>());
            GetVersion().Text = Version;
            // SetName on the next line goes through the Name getter, which wraps whatever is
            // stored under N, so the assignment has to come first.
            Name = CreateProperty<IName2>();
            Name.SetName(family, given, additional, prefix, suffix);
        }

        public ITextProperty Uid
        {
            // Unlike the other single-valued getters, this wrapper is created without a container
            // reference to the card.
            get { return TypedPropertyBase<ExtendibleEnum>.Create(GetFirstProperty("UID")); }
            set { SetProperty("UID", value); }
        }

        public IName2 Name
        {
            // Each read creates a new wrapper around the stored N property, so two reads give
            // distinct wrapper objects over the same underlying property.
            get { return NameProperty.CreateWithContainer(GetFirstProperty("N"), this); }
            set { SetProperty("N", value); }
        }

        public IDate2 Birthday
        {
            get { return DateProperty.CreateWithContainer(GetFirstProperty("BDAY"), this); }
            set { SetProperty("BDAY", value); }
        }

        public ITextPropertyList<IFormattedName2> FormattedNames
        {
            // A new list object is built on every read; the factory wraps each FN entry as it is
            // accessed through the list.
            get { return CreateTextPropertyList<IFormattedName2>("FN", TypedPropertyBase<ExtendibleEnum>.Create); }
        }

        public ITextPropertyList<IEmail2> Emails
        {
            get { return CreateTextPropertyList<IEmail2>("EMAIL", EmailProperty.Create); }
        }

        public ITextPropertyList<ITelephone2> Telephones
        {
            // Every TEL entry goes through the HomeTelephoneProperty factory, whatever its type
            // parameters.
            get { return CreateTextPropertyList<ITelephone2>("TEL", HomeTelephoneProperty.Create); }
        }

        public ICardPropertyList<IAddress2> Addresses
        {
            get { return CreateCardPropertyList<IAddress2>("ADR", AddressProperty2.Create); }
        }

        public ITextPropertyList<IAddressLabel2> AddressLabels
        {
            get { return CreateTextPropertyList<IAddressLabel2>("LABEL", AddressLabelProperty.Create); }
        }

        public ITextPropertyList<INote2> Notes
        {
            get { return CreateTextPropertyList<INote2>("NOTE", TypedPropertyBase<ExtendibleEnum>.Create); }
        }

        public IMediaPropertyList<IMedia2> Photos
        {
            // Photos, Logos, Sounds and Keys share the UrlMediaProperty factory and differ only in
            // the property name they read.
            get { return CreateMediaPropertyList<IMedia2>("PHOTO", UrlMediaProperty.Create); }
        }

        public IMediaPropertyList<IMedia2> Logos
        {
            get { return CreateMediaPropertyList<IMedia2>("LOGO", UrlMediaProperty.Create); }
        }

        public IMediaPropertyList<IMedia2> Sounds
        {
            get { return CreateMediaPropertyList<IMedia2>("SOUND", UrlMediaProperty.Create); }
        }

        public ITextPropertyList<ITimeZone2> TimeZones
        {
            get { return CreateTextPropertyList<ITimeZone2>("TZ", TypedPropertyBase<ExtendibleEnum>.Create); }
        }

        public ITextPropertyList<IGeo2> GeoLocations
        {
            get { return CreateTextPropertyList<IGeo2>("GEO", TypedPropertyBase<ExtendibleEnum>.Create); }
        }

        public ITextPropertyList<ITitle2> Titles
        {
            get { return CreateTextPropertyList<ITitle2>("TITLE", TypedPropertyBase<ExtendibleEnum>.Create); }
        }

        public ITextPropertyList<IMailer2> Mailers
        {
            get { return CreateTextPropertyList<IMailer2>("MAILER", TypedPropertyBase<ExtendibleEnum>.Create); }
        }

        public ITextPropertyList<IRole2> Roles
        {
            get { return CreateTextPropertyList<IRole2>("ROLE", TypedPropertyBase<ExtendibleEnum>.Create); }
        }

        public ICardPropertyList<IOrganization2> Organizations
        {
            get { return CreateCardPropertyList<IOrganization2>("ORG", OrganizationUnitProperty.Create); }
        }

        public IDate2 Revision
        {
            get { return DateProperty.CreateWithContainer(GetFirstProperty("REV"), this); }
            set { SetProperty("REV", value); }
        }

        public ICardPropertyList<ICardUriProperty2> Urls
        {
            get { return CreateCardPropertyList<ICardUriProperty2>("URL", UriProperty.Create); }
        }

        public IMediaPropertyList<IMedia2> Keys
        {
            get { return CreateMediaPropertyList<IMedia2>("KEY", UrlMediaProperty.Create); }
        }

        public ICardPropertyList<ICardUriProperty> Sources
        {
            get { return CreateCardPropertyList<ICardUriProperty>("SOURCE", UriProperty.Create); }
        }

        public ITextPropertyList<IAgent2> Agents
        {
            get { return CreateTextPropertyList<IAgent2>("AGENT", AgentProperty.Create); }
        }

        public IProfile2 Profile
        {
            // Built with a container like Name, so the result knows which card it belongs to.
            get { return TypedPropertyBase<ExtendibleEnum>.CreateWithContainer(GetFirstProperty("PROFILE"), this); }
            set { SetProperty("PROFILE", value); }
        }

        public ITextProperty2 SortString
        {
            get { return TypedPropertyBase<ExtendibleEnum>.CreateWithContainer(GetFirstProperty("SORT-STRING"), this); }
            set { SetProperty("SORT-STRING", value); }
        }

        public override IRawProperty CreateRawProperty()
        {
            // Every property that CreateProperty<T> builds for a 2.1 card starts from this raw
            // type.
            return new SemicolonEscaper();
        }

        /// <summary>
        /// Branches are tried from top to bottom and the first match wins: exact IName2 gives
        /// NameProperty, exact IDate2 gives DateProperty, and IProfile2, any type assignable to
        /// ITextProperty2, or exact ITextProperty all give the same generic typed wrapper. For
        /// example, CreateProperty&lt;IDate2&gt;() returns DateProperty.CreateWithContainer(raw,
        /// this). A type that matches no branch throws ArgumentOutOfRangeException with the type's
        /// name.
        /// </summary>
        public override T CreateProperty<T>()
        {
            IRawProperty raw = CreateRawProperty();
            Type type = typeof(T);
            if (type == typeof(IName2))
                return (T)(object)NameProperty.CreateWithContainer(raw, this);
            else if (type == typeof(IDate2))
                return (T)(object)DateProperty.CreateWithContainer(raw, this);
            else if (type == typeof(IProfile2))
                return (T)(object)TypedPropertyBase<ExtendibleEnum>.CreateWithContainer(raw, this);
            else if (typeof(ITextProperty2).IsAssignableFrom(type))
                return (T)(object)TypedPropertyBase<ExtendibleEnum>.CreateWithContainer(raw, this);
            else if (type == typeof(ITextProperty))
                return (T)(object)TypedPropertyBase<ExtendibleEnum>.CreateWithContainer(raw, this);
            else
                throw new ArgumentOutOfRangeException("T", type.Name, "Can not create a property of this type.");
        }

        public override ITextProperty CreateTextProp(string text)
        {
            // A null text gives a null result instead of a property with no text, so callers must
            // allow for null.
            if (text == null)
                return null;

            ITextProperty prop = CreateProperty<ITextProperty>();
            prop.Text = text;
            return prop;
        }

        public IName2 CreateNameProp()
        {
            // Goes through CreateProperty<IName2>, so the result is a NameProperty over a fresh
            // raw property with this card as container.
            return CreateProperty<IName2>();
        }

        public IName2 CreateNameProp(string family, string given, string additional, string prefix, string suffix)
        {
            // Builds a new property that is returned to the caller; unlike the constructor, it
            // does not assign the result to Name.
            IName2 prop = CreateProperty<IName2>();
            prop.SetName(family, given, additional, prefix, suffix);
            return prop;
        }

        public IDate2 CreateDateProp(DateTime value, DateComponents components = DateComponents.DateAndTime)
        {
            // The Value setter is reached through IDate. The default components keep both parts of
            // the DateTime, so CreateDateProp(dt) stores its date and time.
            IDate2 prop = CreateProperty<IDate2>();
            ((IDate)prop).Value = new Date(value, components);
            return prop;
        }

        public ICardMultiProperty2 CreateProperty()
        {
            // The list is created from a factory alone, with no property name, and serves only to
            // produce a new multi-property of the right interface.
            ICardMultiProperty2 prop = CreateCardPropertyList<ICardMultiProperty2>(TypedPropertyBase<ExtendibleEnum>.Create).CreateProperty();
            ((IProperty)prop).Container = this;
            // The container is attached before Init runs, and the property is returned
            // initialised.
            prop.Init();
            return prop;
        }
    }

    /// <summary>
    /// The 3.0 card keeps no version constant of its own and has no CreateProperty&lt;T&gt;
    /// override here: the version comes from the constructor argument passed to the base, and
    /// property creation is left to CardBase.
    /// </summary>
    internal class VCard30Card : CardBase, ICard3, ICard<IDate3, IName3, IFormattedName3, IAddress3, IAddressLabel3, ITelephone3, IEmail3, INote3, IMedia3, IMedia3, IMedia3, ITimeZone3, IGeo3, ITitle3, IRole3, INickname3, ICategories3, IOrganization3, ICardUriProperty3, IMedia3, ICardUriProperty, ICardMultiProperty3, ITextProperty3>, ICollabObject, IComponent
    {
        public VCard30Card()
        {
        }

        /// <summary>
        /// Each name part is wrapped in a one-element array, so a card built this way holds exactly
        /// one value per part.
        /// </summary>
        public VCard30Card(string version, string family, string given, string additional, string prefix, string suffix)
            : base(version)
        {
            Name = CreateProperty<IName3>();
            Name.SetName(new string[] { family }, new string[] { given }, new string[] { additional }, new string[] { prefix }, new string[] { suffix });
        }

        /// <summary>
        /// Takes arrays directly, so each name part can hold several values, for example two given
        /// names.
        /// </summary>
        public VCard30Card(string version, string[] family, string[] given, string[] additional, string[] prefix, string[] suffix)
            : base(version)
        {
            // As in the 2.1 card, Name is stored before SetName is called through the getter.
            Name = CreateProperty<IName3>();
            Name.SetName(family, given, additional, prefix, suffix);
        }

        public IName3 Name
        {
            // Uses CompoundNameProperty rather than the 2.1 NameProperty, matching the array-based
            // SetName.
            get { return CompoundNameProperty.CreateWithContainer(GetFirstProperty("N"), this); }
            set { SetProperty("N", value); }
        }

        public IDate3 Birthday
        {
            get { return TypedDateProperty.CreateWithContainer(GetFirstProperty("BDAY"), this); }
            set { SetProperty("BDAY", value); }
        }

        public ITextPropertyList<IFormattedName3> FormattedNames
        {
            // The 3.0 text lists use ParameterTypePropertyBase factories, while the 2.1 card uses
            // TypedPropertyBase.
            get { return CreateTextPropertyList<IFormattedName3>("FN", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        public ITextPropertyList<IEmail3> Emails
        {
            get { return CreateTextPropertyList<IEmail3>("EMAIL", EmailAddressProperty.Create); }
        }

        public ITextPropertyList<ITelephone3> Telephones
        {
            get { return CreateTextPropertyList<ITelephone3>("TEL", HomeTelephoneAltProperty.Create); }
        }

        public ICardPropertyList<IAddress3> Addresses
        {
            get { return CreateCardPropertyList<IAddress3>("ADR", AddressProperty.Create); }
        }

        public ITextPropertyList<IAddressLabel3> AddressLabels
        {
            get { return CreateTextPropertyList<IAddressLabel3>("LABEL", ExtendedAddressLabelProperty.Create); }
        }

        public ITextPropertyList<INote3> Notes
        {
            get { return CreateTextPropertyList<INote3>("NOTE", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        public ICardPropertyList<ICategories3> Categories
        {
            // Categories and Nicknames share the CategoriesProperty.Create2 factory and differ
            // only in the property name, CATEGORIES or NICKNAME.
            get { return CreateCardPropertyList<ICategories3>("CATEGORIES", Attendees.CategoriesProperty.Create2); }
        }

        public ICardPropertyList<INickname3> Nicknames
        {
            get { return CreateCardPropertyList<INickname3>("NICKNAME", Attendees.CategoriesProperty.Create2); }
        }

        public IMediaPropertyList<IMedia3> Photos
        {
            get { return CreateMediaPropertyList<IMedia3>("PHOTO", UriMediaProperty.Create); }
        }

        public IMediaPropertyList<IMedia3> Logos
        {
            get { return CreateMediaPropertyList<IMedia3>("LOGO", UriMediaProperty.Create); }
        }

        public IMediaPropertyList<IMedia3> Sounds
        {
            get { return CreateMediaPropertyList<IMedia3>("SOUND", UriMediaProperty.Create); }
        }

        public ITextPropertyList<ITimeZone3> TimeZones
        {
            get { return CreateTextPropertyList<ITimeZone3>("TZ", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        public ITextPropertyList<IGeo3> GeoLocations
        {
            get { return CreateTextPropertyList<IGeo3>("GEO", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        public ITextPropertyList<ITitle3> Titles
        {
            get { return CreateTextPropertyList<ITitle3>("TITLE", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        public ITextPropertyList<IClass3> Classes
        {
            // CLASS and IMPP (just below) have accessors only on the 3.0 card.
            get { return CreateTextPropertyList<IClass3>("CLASS", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        public ITextPropertyList<IMailer3> Mailers
        {
            get { return CreateTextPropertyList<IMailer3>("MAILER", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        public ITextPropertyList<IInstantMessenger3> InstantMessengers
        {
            get { return CreateTextPropertyList<IInstantMessenger3>("IMPP", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        public ITextPropertyList<IRole3> Roles
        {
            get { return CreateTextPropertyList<IRole3>("ROLE", ParameterTypePropertyBase<ExtendibleEnum>.Create); }
        }

        public ICardPropertyList<IOrganization3> Organizations
        {
            get { return CreateCardPropertyList<IOrganization3>("ORG", OrganizationNameProperty.Create); }
        }

        public IDate3 Revision
        {
            get { return TypedDateProperty.CreateWithContainer(GetFirstProperty("REV"), this); }
            set { SetProperty("REV", value); }
        }

        public ICardPropertyList<ICardUriProperty3> Urls
        {
            get { return CreateCardPropertyList<ICardUriProperty3>("URL", UriAltProperty.Create); }
        }

        public IMediaPropertyList<IMedia3> Keys
        {
            get { return CreateMediaPropertyList<IMedia3>("KEY", UriMediaProperty.Create); }
        }

        public ICardPropertyList<ICardUriProperty> Sources
        {
            get { return CreateCardPropertyList<ICardUriProperty>("SOURCE", UriAltProperty.Create); }
        }

        public ITextPropertyList<IAgent3> Agents
        {
            get { return CreateTextPropertyList<IAgent3>("AGENT", AgentV3Property.Create); }
        }

        public ISourceName3 SourceName
        {
            // Read and written under the NAME property, separate from the N name structure.
            get { return ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(GetFirstProperty("NAME"), this); }
            set { SetProperty("NAME", value); }
        }

        public IProfile3 Profile
        {
            get { return ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(GetFirstProperty("PROFILE"), this); }
            set { SetProperty("PROFILE", value); }
        }

        public ITextProperty3 SortString
        {
            get { return ParameterTypePropertyBase<ExtendibleEnum>.CreateWithContainer(GetFirstProperty("SORT-STRING"), this); }
            set { SetProperty("SORT-STRING", value); }
        }

        public IName3 CreateNameProp()
        {
            return CreateProperty<IName3>();
        }

        public IName3 CreateNameProp(string family, string given, string additional, string prefix, string suffix)
        {
            IName3 prop = CreateProperty<IName3>();
            // Wraps each part in a one-element array, like the five-string constructor, but
            // returns the property without assigning it to Name.
            prop.SetName(new string[] { family }, new string[] { given }, new string[] { additional }, new string[] { prefix }, new string[] { suffix });
            return prop;
        }

        public IDate3 CreateDateProp(DateTime value, DateComponents components = DateComponents.DateAndTime)
        {
            // Relies on CardBase's CreateProperty<IDate3>, since this class does not override it.
            IDate3 prop = CreateProperty<IDate3>();
            ((IDate)prop).Value = new Date(value, components);
            return prop;
        }

        public ICardMultiProperty3 CreateProperty()
        {
            // Same pattern as the 2.1 card, but the list factory comes from
            // ParameterTypePropertyBase.
            ICardMultiProperty3 prop = CreateCardPropertyList<ICardMultiProperty3>(ParameterTypePropertyBase<ExtendibleEnum>.Create).CreateProperty();
            ((IProperty)prop).Container = this;
            prop.Init();
            return prop;
        }
    }
}
