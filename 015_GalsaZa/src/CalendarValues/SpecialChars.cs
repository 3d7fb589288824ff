namespace CalendarValues
{
    /// <summary>
    /// Class for storing various special characters for text processing.
    /// </summary>
    internal static class SpecialChars
    {
        /// <summary>
        /// Character for representing tab spaces.
        /// </summary>
        public static readonly char Tab = '\t';

        /// <summary>
        /// It's the line feed character.
        /// </summary>
        public static readonly char LineFeed = '\n';

        /// <summary>
        /// It's the carriage return.
        /// </summary>
        public static readonly char CarriageReturn = '\r';

        /// <summary>
        /// It's the synchronous idle character.
        /// </summary>
        public static readonly char SynchronousIdle = '\u0016';

        /// <summary>
        /// It's the space symbol.
        /// </summary>
        public static readonly char Space = ' ';

        /// <summary>
        /// It's the dash/hyphen character.
        /// </summary>
        public static readonly char Hyphen = '-';

        /// <summary>
        /// String literal, carriage return and newline,
        /// often used to represent a newline in a text file.
        /// </summary>
        public static readonly string LineEnding = $"{CarriageReturn}{LineFeed}";
    }
}
