/*
 * Keeps one serialized ProjectMetadata record per author login in the ProjectMetadataEntity store.
 * SaveMetadata finds the record by the owner's login or creates one, overwrites its JSON and saves
 * it. GetMetadata returns null when there is no record, and DeleteMetadata does nothing in that
 * case.
 */
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities.ProjectMetadata;

namespace AldaLio.EpiServer.Translation.AddOn.Repository
{
    public class EpiProjectMetadataRepository : IProjectMetadataRepository
    {
        public void SaveMetadata(ProjectMetadata metadata)
        {
            var store = GetMetadataStore();

            // Author is set only when a record is created. An existing record keeps its author and
            // has just its JSON replaced.
            var entity = FindCheckoutStateEntity(store, metadata.Owner) ?? new ProjectMetadataEntity { Author = metadata.Owner.Login };
            entity.UpdateJson(ProjectMetadataDto.FromProjectMetadata(metadata));
            store.Save(entity);
        }

        private static DynamicDataStore GetMetadataStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(ProjectMetadataEntity));
        }

        private static ProjectMetadataEntity FindCheckoutStateEntity(DynamicDataStore store, User owner)
        {
            // Matches on login; with duplicate records for a login, the first one the store yields
            // wins.
            return store.Items<ProjectMetadataEntity>().FirstOrDefault(m => m.Author == owner.Login);
        }

        public ProjectMetadata GetMetadata(User owner)
        {
            var metadataDto = FindCheckoutStateEntity(GetMetadataStore(), owner)?.DeserializeJson();

            // Null when the owner has no stored record.
            return metadataDto?.ToProjectMetadata();
        }

        public void DeleteMetadata(User owner)
        {
            var store = GetMetadataStore();

            var entity = FindCheckoutStateEntity(store, owner);
            if (entity != null)
            {
                store.Delete(entity);
            }
        }
    }
}
