/*
 * Formats timestamps with the round-trip "o" pattern, keeping fractional seconds and the offset.
 */
using System;

namespace AldaLio.Connectors.Core
{
    public static class DateTimeOffsetExtensions
    {
        public static string ToIso8601String(this DateTimeOffset dateTimeOffset)
        {
            return dateTimeOffset.ToString("o");
        }
    }
}
