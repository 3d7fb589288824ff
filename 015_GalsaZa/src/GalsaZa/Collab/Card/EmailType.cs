using System.ComponentModel;

namespace GalsaZa.Collab.Card
{
    /// <summary>
    /// Indicates the type of email connection.
    /// </summary>
    public class EmailType : ExtendibleEnum
    {
        #region Constructor

        /// <summary>
        /// @nodoc
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public EmailType()
        {
        }

        /// <summary>
        /// Numbers 1 and 2 follow the power-of-two pattern used by AddressType.
        /// </summary>
        public EmailType(string name, int number = -1) : base(name, number) { }
        #endregion

        /// <summary>
        /// Indicates that the email is an Internet address.
        /// </summary>
        [Values("INTERNET", 1)]
        public static EmailType Internet
        {
            get { return new EmailType("INTERNET", 1); }
        }

        /// <summary>
        /// Indicates that the email is an X.400 address.
        /// </summary>
        /// <remarks>Please note that this was intended to be used with the "EMAIL" property and it is not defined as a V4.0 email format.</remarks>
        [Values("X400", 2)]
        public static EmailType X400
        {
            get { return new EmailType("X400", 2); }
        }
    }
}
