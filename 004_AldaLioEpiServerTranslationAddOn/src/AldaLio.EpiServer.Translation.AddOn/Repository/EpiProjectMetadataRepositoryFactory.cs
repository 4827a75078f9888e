/*
 * Builds a metadata repository with an in-memory ProjectMetadata cache in front of the
 * dynamic-data-store repository. Each call creates a new cache, so repositories never share one.
 */
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.EpiServer.Translation.AddOn.Repository
{
    public class EpiProjectMetadataRepositoryFactory : IProjectMetadataRepositoryFactory
    {
        public IProjectMetadataRepository CreateRepository()
        {
            return new CachingProjectMetadataRepository(new InMemoryCache<ProjectMetadata>(), new EpiProjectMetadataRepository());
        }
    }
}
