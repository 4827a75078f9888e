/*
 * Stores, loads and deletes project metadata per owner; CachingProjectMetadataRepository wraps one
 * of these.
 */
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Core.Repository
{
    public interface IProjectMetadataRepository
    {
        void SaveMetadata(IProjectMetadata metadata);

        IProjectMetadata GetMetadata(User owner);

        void DeleteMetadata(User owner);
    }
}
