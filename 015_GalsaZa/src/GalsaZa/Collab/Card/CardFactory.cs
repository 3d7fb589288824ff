using System;
using GalsaZa.Collab;

namespace GalsaZa.Collab.Card
{
    /// <summary>
    /// Creates new <see cref="ICard2"/> interface implementation.
    /// </summary>
    public class CardFactory
    {
        /// <summary>
        /// Creates an implementation of a vCard
        /// using the vCard MIME Directory Profile which is
        /// described in vCard version 2.1.
        /// </summary>
        /// <param name="familyName">Required, could be null or set to null if not used.</param>
        /// <param name="givenName">Required, could be null or set to null if not used.</param>
        /// <param name="additionalNames">Required, could be null or set to null if not used.</param>
        /// <param name="honorificPrefix">Required, could be null or set to null if not used.</param>
        /// <param name="honorificSuffix">Required, could be null or set to null if not used.</param>
        /// <returns>An new instance of the vCard with all mandatory properties.</returns>
        public static ICard2 CreateCard2(string familyName, string givenName, string additionalNames,
            string honorificPrefix, string honorificSuffix)
        {
            return new CalendarModel.VCard21Card(familyName, givenName, additionalNames, honorificPrefix, honorificSuffix);
        }

        /// <summary>
        /// Creates an implementation of a vCard using 
        /// the vCard MIME Directory Profile as described in version 3.0.
        /// </summary>
        /// <param name="formattedName">Required.</param>
        /// <param name="familyName">Required, could be null or set to null if not used.</param>
        /// <param name="givenName">Required, could be null or set to null if not used.</param>
        /// <param name="additionalNames">Required, could be null or set to null if not used.</param>
        /// <param name="honorificPrefix">Required, could be null or set to null if not used.</param>
        /// <param name="honorificSuffix">Required, could be null or set to null if not used.</param>
        /// <returns>An new instance of the vCard with all mandatory properties.</returns>
        public static ICard3 CreateCard3(string formattedName, string familyName, string givenName, string additionalNames,
            string honorificPrefix, string honorificSuffix)
        {
            return new CalendarModel.VCard30Card(formattedName, familyName, givenName, additionalNames, honorificPrefix, honorificSuffix);
        }

        /// <summary>
        /// Creates an implementation of a vCard using 
        /// the vCard MIME Directory Profile as described in version 3.0.
        /// </summary>
        /// <param name="formattedName">Required.</param>
        /// <param name="familyName">Required, could be null or set to null if not used.</param>
        /// <param name="givenName">Required, could be null or set to null if not used.</param>
        /// <param name="additionalNames">Required, could be null or set to null if not used.</param>
        /// <param name="honorificPrefix">Required, could be null or set to null if not used.</param>
        /// <param name="honorificSuffix">Required, could be null or set to null if not used.</param>
        /// <returns>An new instance of the vCard with all mandatory properties.</returns>
        public static ICard3 CreateCard3(string formattedName, string[] familyName, string[] givenName, string[] additionalNames, 
            string[] honorificPrefix, string[] honorificSuffix)
        {
            return new CalendarModel.VCard30Card(formattedName, familyName, givenName, additionalNames, honorificPrefix, honorificSuffix);
        }

        /// <summary>
        /// Creates an implementation of a vCard using the vCard MIME Directory Profile as described in version 4.0.
        /// </summary>
        /// <param name="formattedName">Required.</param>
        /// <returns>An new instance of the vCard with all mandatory properties.</returns>
        public static ICard4 CreateCard4(string formattedName)
        {
            return new Attendees.VCard(formattedName);
        }

        /// <summary>
        /// Creates card instance of the specified version.
        /// </summary>
        /// <example>
        /// <code language="cs">
        /// string vcard = card.Serialize();
        /// ICard2 card2 = CardFactory.CreateCard("2.1");
        /// card2.Deserialize(vcard);
        /// </code>
        /// </example>
        /// <param name="version">vCard version. For example: 2.1.</param>
        /// <returns>Card of the specified type.</returns>
        public static ICard2 CreateCard(string version)
        {
            if (string.IsNullOrEmpty(version))
                throw new ArgumentNullException("version");

            // The VERSION property is added here. CreateCardForVersion on its own leaves it unset.
            ICard2 card = CreateCardForVersion(version);
            card.Version = card.CreateProperty<ITextProperty>();
            // The trimmed text is stored, so " 3.0 " is written as "3.0".
            card.Version.Text = version.Trim();
            return card;
        }

        /// <summary>
        /// Creates card instance of specified version.
        /// </summary>
        /// <param name="version">Version.</param>
        /// <returns>Card of the specified version.</returns>
        internal static ICard2 CreateCardForVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
                throw new ArgumentNullException("version");

            version = version.Trim();

            if (version.Equals(CalendarModel.VCard21Card.Version, StringComparison.InvariantCultureIgnoreCase))
            {
                return new CalendarModel.VCard21Card();
            }
            else if (version.Equals(CalendarModel.CardBase.Version, StringComparison.InvariantCultureIgnoreCase))
            {
                return new CalendarModel.VCard30Card();
            }
            else if (version.Equals(CalendarModel.Version40Constants.Version, StringComparison.InvariantCultureIgnoreCase))
            {
                return new Attendees.VCard();
            }
            else 
                throw new ArgumentOutOfRangeException("version", version, "Not supported vCard version.");


        }
    }
}
