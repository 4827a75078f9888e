/*
 * Supplies a metadata repository; ProjectMetadata asks for a new one on every load, save and
 * clear.
 */
namespace AldaLio.Connectors.Core.Repository
{
    public interface IProjectMetadataRepositoryFactory
    {
        IProjectMetadataRepository CreateRepository();
    }
}
