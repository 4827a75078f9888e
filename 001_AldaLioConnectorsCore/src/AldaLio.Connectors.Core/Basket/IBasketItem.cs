/*
 * Declares a basket item with its validation state, selection flag and optional version.
 */
namespace AldaLio.Connectors.Core.Basket
{
    public interface IBasketItem : IItem
    {
        CmsValidationErrorCode CmsValidationErrorCode { get; }

        bool CmsValid { get; }

        bool IsSelected { get; set; }

        int? DbVersion { get; }
    }
}
