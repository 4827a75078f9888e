/*
 * Each call wraps the dynamic-data-store repository in a caching repository with a new in-memory
 * cache, so separate repositories do not share cached entries.
 */
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.EpiServer.Repository
{
    public class EpiProjectMetadataRepositoryFactory : IProjectMetadataRepositoryFactory
    {
        public IProjectMetadataRepository CreateRepository()
        {
            return new CachingProjectMetadataRepository(new InMemoryCache<Core.Project.IProjectMetadata>(), new EpiProjectMetadataRepository());
        }
    }
}
