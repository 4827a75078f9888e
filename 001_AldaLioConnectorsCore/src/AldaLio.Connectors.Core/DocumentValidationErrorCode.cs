/*
 * Validation outcome codes with fixed numeric values; BasketTreeBuilder casts NoError to int for
 * tree validation results.
 */
namespace AldaLio.Connectors.Core
{
    public enum DocumentValidationErrorCode
    {
        NoError = 0,
        ServiceNotAvailable = 3,
        ValidationError = 5,
        UnknownError = 999
    }
}
