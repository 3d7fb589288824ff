using CalendarValues;

namespace CalendarModel
{
    /// <summary>
    /// Raw property of vCard 4.0: backslash escapes in values (RFC 6350) and caret escapes in
    /// parameter values (RFC 6868).
    /// </summary>
    internal class CaretEscaper : Actions.TextListEscaper
    {
        private readonly string[,] parameterEscapeTable = new string[,] { { "^", "^^" }, { "\"", "^'" }, { "\r\n", "^n" }, { "\n", "^n" } };
        private readonly string[,] parameterUnescapeTable = new string[,] { { System.Environment.NewLine, "^n" }, { "\"", "^'" }, { "^", "^^" } };

        protected override string[,] GetParameterEscapeTable()
        {
            return parameterEscapeTable;
        }

        protected override string[,] GetParameterUnescapeTable()
        {
            return parameterUnescapeTable;
        }
    }
}
