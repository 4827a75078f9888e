/*
 * Persists each user's project metadata in the EPiServer dynamic data store, finding a user's
 * record by the owner's login in the indexed Author field. SaveMetadata updates the first matching
 * record or creates one. GetMetadata and DeleteMetadata look the record up the same way. The
 * metadata itself travels as JSON through ProjectMetadataDto.
 */
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.EpiServer.Repository.Entities.ProjectMetadata;

namespace AldaLio.Connectors.EpiServer.Repository
{
    public class EpiProjectMetadataRepository : IProjectMetadataRepository
    {
        public void SaveMetadata(IProjectMetadata metadata)
        {
            var store = GetMetadataStore();
            // The match uses only the login, so saving again for the same owner overwrites the
            // earlier metadata.
            var metadataEntity = FindCheckoutStateEntity(store, metadata.Owner);
            if (metadataEntity == null)
            {
                metadataEntity = new ProjectMetadataEntity();
                // Author is set only when the record is new; an existing record keeps its Author.
                metadataEntity.Author = metadata.Owner.Login;
            }

            metadataEntity.UpdateJson(ProjectMetadataDto.FromProjectMetadata(metadata));
            store.Save(metadataEntity);
        }

        private static DynamicDataStore GetMetadataStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(ProjectMetadataEntity));
        }

        private static ProjectMetadataEntity FindCheckoutStateEntity(DynamicDataStore store, User owner)
        {
            // Returns null when no record matches; if several match, only the first is returned.
            return store.Items<ProjectMetadataEntity>().FirstOrDefault(m => m.Author == owner.Login);
        }

        public IProjectMetadata GetMetadata(User owner)
        {
            // Yields null either when no record exists or when its JSON deserializes to null.
            return FindCheckoutStateEntity(GetMetadataStore(), owner)?.DeserializeJson()?.ToProjectMetadata();
        }

        public void DeleteMetadata(User owner)
        {
            var store = GetMetadataStore();
            var metadataEntity = FindCheckoutStateEntity(store, owner);
            // Deleting for an owner with no record does nothing.
            if (metadataEntity != null)
            {
                store.Delete(metadataEntity);
            }
        }
    }
}
