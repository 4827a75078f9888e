/*
 * Returns a new EpiCheckoutMetadataRepository as the checkout metadata repository on every Create
 * call.
 */
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.EpiServer.Repository
{
    public static class CheckoutMetadataRepositoryFactory
    {
        public static ICheckoutMetadataRepository Create()
        {
            return new EpiCheckoutMetadataRepository();
        }
    }
}
