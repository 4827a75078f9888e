/*
 * Validates a whole item, returning a CmsValidationErrorCode, and checks single fields of an item.
 */
namespace AldaLio.Connectors.Core
{
    public interface IValidator
    {
        CmsValidationErrorCode Validate(IItem item);

        bool IsFieldValid(IItem item, FieldMetadata field);
    }
}
