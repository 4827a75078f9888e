/*
 * Keeps one checkout metadata record per user login in the EPiServer dynamic data store,
 * serialized as JSON on an entity whose Author field holds the login. Save overwrites or creates
 * that record, GetMetadataFor reads it back and DeleteMetadataOf removes it; each opens and
 * disposes its own store.
 */
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.EpiServer.Repository.Entities.CheckoutMetadata;

namespace AldaLio.Connectors.EpiServer.Repository
{
    public class EpiCheckoutMetadataRepository : ICheckoutMetadataRepository
    {
        public void Save(ICheckoutMetadata metadata)
        {
            using (var store = GetMetadataStore())
            {
                // The existing entity for the login is reused, so repeated saves do not add rows.
                var entity = FindCheckoutStateEntity(store, metadata.Owner) ?? new CheckoutMetadataEntity {Author = metadata.Owner.Login};

                entity.UpdateJson(CheckoutMetadataDto.FromProjectMetadata(metadata));
                store.Save(entity);
            }
        }

        private static DynamicDataStore GetMetadataStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(CheckoutMetadataEntity));
        }

        private static CheckoutMetadataEntity FindCheckoutStateEntity(DynamicDataStore store, User owner)
        {
            return store.Items<CheckoutMetadataEntity>().FirstOrDefault(m => m.Author == owner.Login);
        }

        public ICheckoutMetadata GetMetadataFor(User owner)
        {
            using (var store = GetMetadataStore())
            {
                var metadataEntity = FindCheckoutStateEntity(store, owner);

                // With no stored record the caller gets fresh CheckoutMetadata for the owner,
                // while a record whose JSON deserializes to null gives null.
                return metadataEntity != null ? metadataEntity.DeserializeJson()?.ToProjectMetadata() : new CheckoutMetadata(owner);
            }
        }

        public void DeleteMetadataOf(User owner)
        {
            using (var store = GetMetadataStore())
            {
                var entity = FindCheckoutStateEntity(store, owner);
                // Deleting for a user with no record does nothing.
                if (entity != null)
                {
                    store.Delete(entity);
                }
            }
        }
    }
}
