/*
 * Declares storage for checkout metadata for each user, with methods to save it, look it up by
 * owner, and delete it.
 */
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.Core.Repository
{
    public interface ICheckoutMetadataRepository
    {
        void Save(ICheckoutMetadata metadata);
        ICheckoutMetadata GetMetadataFor(User owner);
        void DeleteMetadataOf(User owner);
    }
}
