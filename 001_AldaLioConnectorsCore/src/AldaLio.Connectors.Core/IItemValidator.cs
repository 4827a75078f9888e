/*
 * Checks an item and reports why it fails, or NoError if it passes.
 */
namespace AldaLio.Connectors.Core
{
    public interface IItemValidator
    {
        CmsValidationErrorCode Validate(IItem item);
    }
}
