/*
 * Exposes a vCard 4.0 contact as typed properties layered over the raw property store inherited
 * from Version40Constants. Each single-valued property reads its raw entry by vCard name and wraps
 * it through a factory's CreateWithContainer, with this card as container. It writes back through
 * SetSingleProperty under the same name. Multi-valued properties return lists from
 * GetTextPropertyList, GetPropertyList or GetMediaPropertyList, each given the vCard name and a
 * factory delegate that turns raw entries into typed items. The Create methods build new property
 * objects from the base generic CreateProperty.
 */
using Actions;
using CalendarModel;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
using System;

namespace Attendees
{
    /// <summary>
    /// vCard 4.0 object is defined by RFC 6350.
    /// </summary>
    /// <seealso cref="ICard4" />
    internal class VCard : Version40Constants, ICard4
    {
        #region Constructors

        /// <summary>
        /// Creates instance of the vCard 4.0 object.
        /// </summary>
        public VCard()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VCard" /> class.
        /// </summary>
        /// <param name="href">Contact href.</param>
        public VCard(string href)
            : base(href)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads the N entry and wraps it with NameProperty2 bound to this card. Every read calls
        /// CreateWithContainer again rather than returning a cached wrapper. Writing replaces the N
        /// entry through SetSingleProperty, the same get/set pattern each single-valued property
        /// below follows.
        /// </summary>
        public GalsaZa.Collab.Card.IName4 Name
        {
            get
            {
                return NameProperty2.CreateWithContainer(base.GetRawProperty("N"), this);
            }
            set
            {
                base.SetSingleProperty("N", value);
            }
        }

        /// <summary>
        /// The BDAY entry is wrapped by BirthDateProperty; the getter and setter use the same vCard
        /// name, so a value set here is the entry the getter reads back.
        /// </summary>
        public GalsaZa.Collab.Card.IBirthDate4 BirthDate
        {
            get
            {
                return BirthDateProperty.CreateWithContainer(base.GetRawProperty("BDAY"), this);
            }
            set
            {
                base.SetSingleProperty("BDAY", value);
            }
        }

        /// <summary>
        /// Mirrors BirthDate for the DEATHDATE entry, with DeathDateProperty as the wrapper.
        /// </summary>
        public GalsaZa.Collab.Card.IDeathDate4 DeathDate
        {
            get
            {
                return DeathDateProperty.CreateWithContainer(base.GetRawProperty("DEATHDATE"), this);
            }
            set
            {
                base.SetSingleProperty("DEATHDATE", value);
            }
        }

        /// <summary>
        /// BIRTHPLACE, and DEATHPLACE below, both use the generic RawTextProperty wrapper, so their
        /// value is handled as raw text rather than by a dedicated place type.
        /// </summary>
        public GalsaZa.Collab.Card.IBirthPlace4 BirthPlace
        {
            get
            {
                return RawTextProperty.CreateWithContainer(base.GetRawProperty("BIRTHPLACE"), this);
            }
            set
            {
                base.SetSingleProperty("BIRTHPLACE", value);
            }
        }

        public GalsaZa.Collab.Card.IDeathPlace4 DeathPlace
        {
            get
            {
                return RawTextProperty.CreateWithContainer(base.GetRawProperty("DEATHPLACE"), this);
            }
            set
            {
                base.SetSingleProperty("DEATHPLACE", value);
            }
        }

        /// <summary>
        /// The ANNIVERSARY entry is wrapped by AnniversaryProperty and bound to this card like the
        /// other single-valued properties.
        /// </summary>
        public GalsaZa.Collab.Card.IAnniversary4 Anniversary
        {
            get
            {
                return AnniversaryProperty.CreateWithContainer(base.GetRawProperty("ANNIVERSARY"), this);
            }
            set
            {
                base.SetSingleProperty("ANNIVERSARY", value);
            }
        }

        /// <summary>
        /// Text lists take a vCard name and a factory delegate. FN, NOTE, TZ, GEO, TITLE, ROLE and
        /// LANG all pass LocationCardProperty.Create, so their items differ only by the interface
        /// type they are exposed as.
        /// </summary>
        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.IFormattedName4> FormattedNames
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.IFormattedName4>("FN", LocationCardProperty.Create);
            }
        }

        /// <summary>
        /// EMAIL items are built by LocationEmailProperty.Create rather than the shared
        /// LocationCardProperty factory used by FN.
        /// </summary>
        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.IEmail4> Emails
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.IEmail4>("EMAIL", LocationEmailProperty.Create);
            }
        }

        /// <summary>
        /// TEL items are built by TelephoneTextProperty.Create.
        /// </summary>
        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.ITelephone4> Telephones
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.ITelephone4>("TEL", TelephoneTextProperty.Create);
            }
        }

        /// <summary>
        /// ADR goes through GetPropertyList rather than GetTextPropertyList, returning an
        /// ICardPropertyList whose items ExtendedAddressProperty.Create builds.
        /// </summary>
        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.IAddress4> Addresses
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.IAddress4>("ADR", ExtendedAddressProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.INote4> Notes
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.INote4>("NOTE", LocationCardProperty.Create);
            }
        }

        /// <summary>
        /// Categories and Nicknames both pass LocationCategoriesProperty.Create; only the vCard
        /// name (CATEGORIES or NICKNAME) and the item interface differ.
        /// </summary>
        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.ICategories4> Categories
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.ICategories4>("CATEGORIES", LocationCategoriesProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.INickname4> Nicknames
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.INickname4>("NICKNAME", LocationCategoriesProperty.Create);
            }
        }

        /// <summary>
        /// The GENDER entry is wrapped by GenderProperty and replaced as a single entry on write.
        /// </summary>
        public GalsaZa.Collab.Card.IGender4 Gender
        {
            get
            {
                return GenderProperty.CreateWithContainer(base.GetRawProperty("GENDER"), this);
            }
            set
            {
                base.SetSingleProperty("GENDER", value);
            }
        }

        /// <summary>
        /// Media lists come from GetMediaPropertyList; PHOTO, LOGO, SOUND and KEY all pass
        /// DataUriMediaProperty.Create as the item factory.
        /// </summary>
        public GalsaZa.Collab.Card.IMediaPropertyList<GalsaZa.Collab.Card.IMedia4> Photos
        {
            get
            {
                return base.GetMediaPropertyList<GalsaZa.Collab.Card.IMedia4>("PHOTO", DataUriMediaProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.IMediaPropertyList<GalsaZa.Collab.Card.ILogo4> Logos
        {
            get
            {
                return base.GetMediaPropertyList<GalsaZa.Collab.Card.ILogo4>("LOGO", DataUriMediaProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.IMediaPropertyList<GalsaZa.Collab.Card.ISound4> Sounds
        {
            get
            {
                return base.GetMediaPropertyList<GalsaZa.Collab.Card.ISound4>("SOUND", DataUriMediaProperty.Create);
            }
        }

        /// <summary>
        /// TZ, GEO and TITLE below each pass LocationCardProperty.Create, differing only in vCard
        /// name and item interface.
        /// </summary>
        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.ITimeZone4> TimeZones
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.ITimeZone4>("TZ", LocationCardProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.IGeo4> Geos
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.IGeo4>("GEO", LocationCardProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.ITitle4> Titles
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.ITitle4>("TITLE", LocationCardProperty.Create);
            }
        }

        /// <summary>
        /// MAILER items are built by the Create of TypedPropertyBase closed over ExtendibleEnum,
        /// the only list here using that generic factory.
        /// </summary>
        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.IMailer2> Mailers
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.IMailer2>("MAILER", TypedPropertyBase<ExtendibleEnum>.Create);
            }
        }

        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.IRole4> Roles
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.IRole4>("ROLE", LocationCardProperty.Create);
            }
        }

        /// <summary>
        /// IMPP entries are wrapped as raw text by RawTextProperty.Create.
        /// </summary>
        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.IInstantMessenger4> InstantMessengers
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.IInstantMessenger4>("IMPP", RawTextProperty.Create);
            }
        }

        /// <summary>
        /// ContactLanguageList and ContactLanguages both build their list from the LANG name with
        /// LocationCardProperty.Create, so both are read from the same raw LANG entries.
        /// </summary>
        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.IContactLanguage4> ContactLanguageList
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.IContactLanguage4>("LANG", LocationCardProperty.Create);
            }
        }

        /// <summary>
        /// ORG items are built by StructuredOrganizationProperty.Create through the general
        /// property list.
        /// </summary>
        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.IOrganization4> Organizations
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.IOrganization4>("ORG", StructuredOrganizationProperty.Create);
            }
        }

        /// <summary>
        /// The REV entry is wrapped by EventDateProperty and exposed as a plain IDate4.
        /// </summary>
        public GalsaZa.Collab.Card.IDate4 Revision
        {
            get
            {
                return EventDateProperty.CreateWithContainer(base.GetRawProperty("REV"), this);
            }
            set
            {
                base.SetSingleProperty("REV", value);
            }
        }

        /// <summary>
        /// URL, SOURCE, CALADRURI, CALURI and FBURL share MediaUriProperty.Create and the
        /// ICardUriProperty4 item type; only the vCard name tells these lists apart.
        /// </summary>
        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.ICardUriProperty4> Urls
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.ICardUriProperty4>("URL", MediaUriProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.IContactLanguage4> ContactLanguages
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.IContactLanguage4>("LANG", LocationCardProperty.Create);
            }
        }

        /// <summary>
        /// KEY entries are exposed with the IMedia4 item type, the same interface Photos uses.
        /// </summary>
        public GalsaZa.Collab.Card.IMediaPropertyList<GalsaZa.Collab.Card.IMedia4> Keys
        {
            get
            {
                return base.GetMediaPropertyList<GalsaZa.Collab.Card.IMedia4>("KEY", DataUriMediaProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.ICardUriProperty4> Sources
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.ICardUriProperty4>("SOURCE", MediaUriProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.ICardUriProperty4> CalendarAddresses
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.ICardUriProperty4>("CALADRURI", MediaUriProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.ICardUriProperty4> Calendars
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.ICardUriProperty4>("CALURI", MediaUriProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.ICardUriProperty4> FreeBusyUrls
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.ICardUriProperty4>("FBURL", MediaUriProperty.Create);
            }
        }

        /// <summary>
        /// RELATED is a text list whose items RelatedProperty.Create builds.
        /// </summary>
        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.IRelated4> Related
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.IRelated4>("RELATED", RelatedProperty.Create);
            }
        }

        /// <summary>
        /// MEMBER items are built by MemberProperty.Create through the general property list.
        /// </summary>
        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.IMember4> Members
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.IMember4>("MEMBER", MemberProperty.Create);
            }
        }

        /// <summary>
        /// CLIENTPIDMAP entries are wrapped as raw text through the general property list rather
        /// than a text list.
        /// </summary>
        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.IClientPidMap4> ClientPidMaps
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.IClientPidMap4>("CLIENTPIDMAP", RawTextProperty.Create);
            }
        }

        /// <summary>
        /// The KIND entry is wrapped by KindProperty and replaced as a single entry on write.
        /// </summary>
        public GalsaZa.Collab.Card.IKind4 Kind
        {
            get
            {
                return KindProperty.CreateWithContainer(base.GetRawProperty("KIND"), this);
            }
            set
            {
                base.SetSingleProperty("KIND", value);
            }
        }

        /// <summary>
        /// EXPERTISE, HOBBY, INTEREST and ORG-DIRECTORY all pass RawTextProperty.Create to
        /// GetPropertyList, differing only in vCard name and item interface.
        /// </summary>
        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.IExpertise4> Expertise
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.IExpertise4>("EXPERTISE", RawTextProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.IHobby4> Hobbies
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.IHobby4>("HOBBY", RawTextProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.IInterest4> Interests
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.IInterest4>("INTEREST", RawTextProperty.Create);
            }
        }

        public GalsaZa.Collab.Card.ICardPropertyList<GalsaZa.Collab.Card.IOrgDirectory4> OrgDirectories
        {
            get
            {
                return base.GetPropertyList<GalsaZa.Collab.Card.IOrgDirectory4>("ORG-DIRECTORY", RawTextProperty.Create);
            }
        }

        /// <summary>
        /// XML entries are a text list of raw text items.
        /// </summary>
        public GalsaZa.Collab.Card.ITextPropertyList<GalsaZa.Collab.Card.IXml4> Xml
        {
            get
            {
                return base.GetTextPropertyList<GalsaZa.Collab.Card.IXml4>("XML", RawTextProperty.Create);
            }
        }

        #endregion

        #region Methods

        #region CreateProperty

        /// <summary>
        /// Returns a blank IName4 from the base generic CreateProperty; no Container is assigned
        /// and no Init is called here, unlike the parameterless CreateProperty below.
        /// </summary>
        public GalsaZa.Collab.Card.IName4 CreateNameProp()
        {
            return this.CreateProperty<GalsaZa.Collab.Card.IName4>();
        }

        /// <summary>
        /// Each argument becomes a one-element array, so a null argument yields an array holding
        /// one null rather than an empty array. The five arrays go to SetName in argument order,
        /// fname first and sname last.
        /// </summary>
        public GalsaZa.Collab.Card.IName4 CreateNameProp(string fname, string gname, string aname, string pname, string sname)
        {
            GalsaZa.Collab.Card.IName4 name = this.CreateProperty<GalsaZa.Collab.Card.IName4>();
            name.SetName
                (
                new string[] { fname },
                new string[] { gname },
                new string[] { aname },
                new string[] { pname },
                new string[] { sname }
                );

            return name;
        }

        /// <summary>
        /// datetime and datetimeType are passed together to the Date constructor; when datetimeType
        /// is omitted it is DateComponents.DateAndTime.
        /// </summary>
        public GalsaZa.Collab.Card.IDate4 CreateDateProp(DateTime datetime, DateComponents datetimeType = DateComponents.DateAndTime)
        {
            GalsaZa.Collab.Card.IDate4 date = this.CreateProperty<GalsaZa.Collab.Card.IDate4>();
            date.Value = new Date(datetime, datetimeType);

            return date;
        }

        /// <summary>
        /// Container is assigned before Init runs, so Init sees this card as the owner; the
        /// property is returned only after both steps.
        /// </summary>
        public GalsaZa.Collab.Card.ICardMultiProperty3 CreateProperty()
        {
            GalsaZa.Collab.Card.ICardMultiProperty3 prop = base.CreateProperty<GalsaZa.Collab.Card.ICardMultiProperty3>();
            prop.Container = this;
            prop.Init();
            return prop;
        }
        #endregion

        #endregion
    }
}
