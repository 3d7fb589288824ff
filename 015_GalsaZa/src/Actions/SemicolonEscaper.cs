using CalendarValues;

namespace Actions
{
    /// <summary>
    /// Raw property of vCard 2.1: only the semicolon is escaped, line breaks are written as
    /// quoted-printable.
    /// </summary>
    internal class SemicolonEscaper : EscapedProperty
    {
        private readonly string[,] valueEscapeTable = new string[,] { { ";", "\\;" } };

        protected override string[,] GetValueEscapeTable()
        {
            return valueEscapeTable;
        }

        protected override string[,] GetValueUnescapeTable()
        {
            return valueEscapeTable;
        }
    }
}
