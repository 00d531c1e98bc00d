/*
 * String helpers for strict percent-encoding and for building pipe-separated lists.
 */
using System;
using System.Text.RegularExpressions;

namespace ObvaTec.Common.Utils
{
    public static class ExtensionMethodsString
    {
        public static string EncodeRFC3986(this string value)
        {
            if (string.IsNullOrEmpty(value)) { return string.Empty; }
            // Escapes with EscapeDataString, upper-cases hex pairs such as %2f to %2F, also
            // escapes ( ) $ ! * ', and turns %7E back into ~, so "a b!" gives "a%20b%21".
            return Regex.Replace(
                Uri.EscapeDataString(value),
                "(%[0-9a-f][0-9a-f])",
                c => c.Value.ToUpper())
                .Replace("(", "%28")
                .Replace(")", "%29")
                .Replace("$", "%24")
                .Replace("!", "%21")
                .Replace("*", "%2A")
                .Replace("'", "%27")
                .Replace("%7E", "~");
        }

        public static string AddCSV(this string value, string added)
        {
            // Appends the item plus a trailing "|", so "a|".AddCSV("b") gives "a|b|".
            return value + added + "|";
        }
    }
}
