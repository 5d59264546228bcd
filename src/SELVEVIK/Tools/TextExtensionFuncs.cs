using System.Globalization;
using System.Text.RegularExpressions;

namespace SELVEVIK.Tools
{
    /// <summary>
    /// Text shown in lists and searched for, as extension methods.
    /// </summary>
    public static class TextExtensionFuncs
    {
        private static readonly Regex multipleSpaces = new Regex(" {2,}");

        /// <summary>
        /// The text with each run of spaces made one space.
        /// </summary>
        public static string MergeMultipleSpaces(this string text) => multipleSpaces.Replace(text, " ");

        /// <summary>
        /// The number with its thousands grouped, e.g. 12,345.
        /// </summary>
        public static string ToStringNumericFormat(this int number) => number.ToString("N0", CultureInfo.InvariantCulture);
    }
}
