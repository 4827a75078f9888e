/*
 * Declares converting a basic project creation request into checkout metadata.
 */
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.Core.Services.Projects
{
    public interface ICheckoutMetadataMapper
    {
        ICheckoutMetadata From(BasicProjectCreationRequest request);
    }
}
