/*
 * Declares a basket item not yet uploaded, which can export itself for upload.
 */
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.Core.Basket
{
    public interface INonUploadedBasketItem : IBasketItem
    {
        /// <summary>
        /// Export needs a preview link generator and a field factory supplied by the caller.
        /// </summary>
        ExportedItem Export(
            IPreviewLinkGenerator previewLinkGenerator,
            IFieldFactory fieldFactory);
    }
}
