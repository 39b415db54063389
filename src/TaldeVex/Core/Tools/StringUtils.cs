/*
 * Two small string helpers: fixed-pattern timestamp text, and a ToString that tolerates null.
 */
using System;

namespace TaldeVex.Core.Tools
{
    public class StringUtils
    {
        /// <summary>
        /// The pattern is year/month/day and 24-hour time with milliseconds. "/" and ":" are
        /// culture separators in .NET formats, so the current culture can change them.
        /// </summary>
        public static string GetDateTimeTag(DateTime datetime)
        {
            return String.Format("{0:yyyy/MM/dd HH:mm:ss.fff}", datetime);
        }
        /// <summary>
        /// Null gives an empty string instead of throwing; any other object gives its own ToString
        /// result.
        /// </summary>
        public static String GetStringValue(Object text)
        {
            return text == null ? String.Empty : text.ToString();
        }
    }
}
