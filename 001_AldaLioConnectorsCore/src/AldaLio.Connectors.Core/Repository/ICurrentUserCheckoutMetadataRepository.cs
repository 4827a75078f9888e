/*
 * Checkout metadata access for the current user, with methods to create a new record, read it and
 * save it.
 */
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.Core.Repository
{
    public interface ICurrentUserCheckoutMetadataRepository
    {
        ICheckoutMetadata Create();
        ICheckoutMetadata Get();
        void Save(ICheckoutMetadata metadata);
    }
}
