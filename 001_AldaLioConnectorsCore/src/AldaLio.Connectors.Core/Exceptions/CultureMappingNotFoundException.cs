/*
 * Raised when no mapping exists for a culture. The culture is named in the message and kept in
 * UnmappedCulture for callers.
 */
using System.Globalization;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class CultureMappingNotFoundException : ConnectorException
    {
        public CultureInfo UnmappedCulture { get; }

        public CultureMappingNotFoundException(CultureInfo unmappedCulture)
            : base(
                $"Culture mapping for '{unmappedCulture}' was not found.")
        {
            UnmappedCulture = unmappedCulture;
        }
    }
}
