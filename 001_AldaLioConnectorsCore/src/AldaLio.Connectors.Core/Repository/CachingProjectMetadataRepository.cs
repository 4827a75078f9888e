/*
 * Read-through, write-through cache over another metadata repository, keyed by owner login. Saves
 * and deletes go to the underlying repository first and update the cache only afterwards, so a
 * write that throws leaves the cache unchanged. Reads try the cache first and fill it on a miss.
 */
using System;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Core.Repository
{
    /// <summary>
    /// Provides in-memory cache on top of underlying repository instance.
    /// </summary>
    public class CachingProjectMetadataRepository : IProjectMetadataRepository
    {
        private readonly ICache<IProjectMetadata> cache;
        private readonly IProjectMetadataRepository underlyingRepository;

        public CachingProjectMetadataRepository(ICache<IProjectMetadata> cache, IProjectMetadataRepository underlyingRepository)
        {
            this.cache = cache;
            this.underlyingRepository = underlyingRepository;
        }

        public void SaveMetadata(IProjectMetadata metadata)
        {
            if (metadata == null) throw new ArgumentNullException(nameof(metadata));

            underlyingRepository.SaveMetadata(metadata);
            // The cache key comes from metadata.Owner.Login, so Owner must be set before saving.
            cache.Store(metadata.Owner.Login, metadata);
        }

        public IProjectMetadata GetMetadata(User owner)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));

            var metadata = cache.Get(owner.Login);
            if (metadata != null)
            {
                return metadata;
            }

            metadata = underlyingRepository.GetMetadata(owner);
            // Null results are not cached, so a user with no metadata causes an underlying lookup
            // on every call.
            if (metadata != null)
            {
                cache.Store(owner.Login, metadata);
            }

            return metadata;
        }

        public void DeleteMetadata(User owner)
        {
            underlyingRepository.DeleteMetadata(owner);
            cache.Remove(owner.Login);
        }
    }
}
