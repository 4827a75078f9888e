/*
 * Gives checkout metadata access tied to the current user. Get reads that user's stored metadata.
 * Create builds a new record for that user and saves it before returning it. Save passes metadata
 * through without checking which user it belongs to.
 */
namespace AldaLio.Connectors.Core.Repository
{
    using Basket;

    public class CurrentUserCheckoutMetadataRepository : ICurrentUserCheckoutMetadataRepository
    {
        private readonly ICheckoutMetadataRepository checkoutMetadataRepository;
        private readonly IUserManager userManager;

        public CurrentUserCheckoutMetadataRepository(ICheckoutMetadataRepository checkoutMetadataRepository, IUserManager userManager)
        {
            this.checkoutMetadataRepository = checkoutMetadataRepository;
            this.userManager = userManager;
        }

        public void Save(ICheckoutMetadata metadata)
        {
            checkoutMetadataRepository.Save(metadata);
        }

        public ICheckoutMetadata Get()
        {
            return checkoutMetadataRepository.GetMetadataFor(userManager.GetCurrentUser());
        }

        public ICheckoutMetadata Create()
        {
            // The current user is read once and stored in the new metadata, which is saved before
            // the caller receives it.
            var metadata = new CheckoutMetadata(userManager.GetCurrentUser());
            checkoutMetadataRepository.Save(metadata);
            return metadata;
        }
    }
}
