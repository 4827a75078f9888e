/*
 * Reasons an item can fail CMS validation, with NoError meaning it passed.
 */
namespace AldaLio.Connectors.Core
{
    public enum CmsValidationErrorCode
    {
        NoError = 0,
        DisallowedByConfiguration = 2,
        IsExternalContent = 7,
        HasEmptyRequiredFields = 8,
    }
}
