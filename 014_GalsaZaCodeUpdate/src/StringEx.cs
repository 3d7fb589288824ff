using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis.Text;

using System.Text.RegularExpressions;

namespace GalsaZa.CodeUpdate {
    
    /// <summary>
    /// StringEx.
    /// </summary>
    public static class StringEx
    {
        /// <summary>
        /// Find string in between two other strings.
        /// </summary>
        /// <param name="text">Main strinig.</param>
        /// <param name="firstString">First boundary string.</param>
        /// <param name="lastString">Last boundary string.</param>
        /// <returns>Found string.</returns>
        public static string FindStringInBetween(this string text, string firstString, string lastString)
        {
            string trimmedString = text;
            // Start is the first character after the first boundary. For "a[bc]d" with "[" and
            // "]", Start is 1 + 1 = 2.
            int Start = trimmedString.IndexOf(firstString) + firstString.Length;
            // End is the first occurrence of lastString at or after Start. In "a[bc]d" that is 4,
            // so Substring(2, 2) returns "bc".
            int End = trimmedString.IndexOf(lastString, Start);
            string FinalString = trimmedString.Substring(Start, End - Start);

            return FinalString; 
        }

        /// <summary>
        /// FormatWith.
        /// </summary>
        /// <param name="input">.</param>
        /// <param name="formatObjs">.</param>
        /// <returns>.</returns>
        public static string FormatWith(this string input, params object[] formatObjs)
        {
            // A null format string comes back as null, so callers can chain this without a null
            // check.
            return input == null ? input : string.Format(input, formatObjs);
        }

        /// <summary>
        /// iEquals.
        /// </summary>
        /// <param name="str1">.</param>
        /// <param name="str2">.</param>
        /// <returns>.</returns>
        public static bool iEquals(this string str1, string str2)
        {
            // Null and empty are treated as equal here, so iEquals(null, "") is true.
            return string.Equals(str1 ?? string.Empty, str2 ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// iStartsWith.
        /// </summary>
        /// <param name="input">.</param>
        /// <param name="str2">.</param>
        /// <returns>.</returns>
        public static bool iStartsWith(this string input, string str2)
        {
            // A null input gives false instead of throwing.
            return input != null && input.StartsWith(str2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// iEndsWith.
        /// </summary>
        /// <param name="input">.</param>
        /// <param name="str2">.</param>
        /// <returns>.</returns>
        public static bool iEndsWith(this string input, string str2)
        {
            return input != null && input.EndsWith(str2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// iContains.
        /// </summary>
        /// <param name="input">.</param>
        /// <param name="value">.</param>
        /// <returns>.</returns>
        public static bool iContains(this string input, string value)
        {
            // IndexOf with OrdinalIgnoreCase matches without regard to case or culture. A null
            // input gives false.
            return input != null && input.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// iContains.
        /// </summary>
        /// <param name="items">.</param>
        /// <param name="value">.</param>
        /// <returns>.</returns>
        public static bool iContains(this IEnumerable<string> items, string value)
        {
            // A null sequence counts as not containing the value.
            return items != null && items.Contains(value, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// iEquals.
        /// </summary>
        /// <param name="items">.</param>
        /// <param name="value">.</param>
        /// <returns>.</returns>
        public static bool iEquals(this IEnumerable<string> items, string value)
        {
            // Because iEquals treats null as empty, a null value matches any null or empty
            // element.
            return items != null && items.Any(x => iEquals(x, value));
        }

        /// <summary>
        /// ToStringOrDefault.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <returns>ToStringOrDefault.</returns>
        public static string ToStringOrDefault(this char item)
        {
            // The NUL character stands for "no value" and maps to null, not to a one-character
            // string.
            if (item == default(char)) return null;

            return new String(item, 1);
        }

        /// <summary>
        /// SafeToStringOrDefault.
        /// </summary>
        /// <typeparam name="T">.</typeparam>
        /// <param name="item">.</param>
        /// <returns>.</returns>
        public static string SafeToStringOrDefault<T>(this T item)
        {
            // The cast to object lets the null check work for both reference types and nullable
            // value types.
            if ((object)item == null) return null;

            return item.ToString();
        }

        /// <summary>
        /// SplitBy.
        /// </summary>
        /// <param name="data">.</param>
        /// <param name="splitBy">.</param>
        /// <returns>.</returns>
        public static Tuple<string, string> SplitBy(this string data, params string[] splitBy)
        {
            // Null input is treated as "". The text is trimmed only at its outer ends, so each
            // piece keeps its inner spaces. Only the first two pieces are used; for "a=b=c" split
            // on "=", the result is ("a", "b").
            var splitted = (data ?? "").Trim().Split(splitBy, StringSplitOptions.None);

            // Missing pieces come back as "", never null.
            return new Tuple<string, string>(
                splitted.Length > 0 ? splitted[0] : "",
                splitted.Length > 1 ? splitted[1] : ""
                );
        }

        static readonly Regex RegexStripHtml = new Regex("<[^>]*>", RegexOptions.Compiled);

        static string StripHtml(string html) => string.IsNullOrWhiteSpace(html) ? html : RegexStripHtml.Replace(html, string.Empty).Trim();

        /// <summary>
        /// Split and trim string.
        /// </summary>
        /// <param name="data">String to trim.</param>
        /// <param name="splitby">Split by</param>
        /// <returns>Trimmed array.</returns>
        public static string[] SplitAndTrim(this string data, params string[] splitby)
        {
            // Null, empty or whitespace-only input gives an empty array, not null.
            if (string.IsNullOrWhiteSpace(data)) return new string[0];

            // For " a, ,b " the result is ["a", "b"]: blank entries are dropped and each entry is
            // trimmed.
            return data
                .Split(splitby != null && splitby.Length > 0 ? splitby : new[] { "," }, StringSplitOptions.RemoveEmptyEntries)
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => x.Trim()).ToArray();
        }

    }
}
