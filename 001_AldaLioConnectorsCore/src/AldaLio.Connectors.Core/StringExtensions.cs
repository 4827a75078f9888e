/*
 * Parses strings into timestamps and cultures.
 */
using System;
using System.Globalization;

namespace AldaLio.Connectors.Core
{
    public static class StringExtensions
    {
        public static DateTimeOffset ParseAsIso8601Timestamp(this string input)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));

            // The current culture and RoundtripKind read text from ToIso8601String back with its
            // original offset.
            return DateTimeOffset.Parse(input, null, DateTimeStyles.RoundtripKind);
        }

        public static CultureInfo ToCulture(this string cultureName)
        {
            // Null passes through as null; an unrecognized name can throw
            // CultureNotFoundException.
            if (cultureName == null) return null;

            return new CultureInfo(cultureName);
        }
    }
}
