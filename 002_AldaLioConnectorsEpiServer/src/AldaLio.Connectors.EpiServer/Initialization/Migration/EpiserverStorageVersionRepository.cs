/*
 * Reads and writes the connector's storage version as a string in the first StorageVersionEntity
 * record of its Dynamic Data Store, and falls back to 3.3.4 when no record exists yet; each call
 * opens and disposes its own store.
 */
using System;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core.Migration;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration
{
    public class EpiserverStorageVersionRepository : IStorageVersionRepository
    {
        private static readonly Version FirstReleasedVersion = new Version(3, 3, 4);

        public Version GetStorageVersion()
        {
            using (var store = GetStore())
            {
                var currentVersionEntity = GetCurrentVersionEntity(store);
                // Version.Parse throws on a malformed stored string, so a bad record fails the
                // read instead of falling back.
                return currentVersionEntity != null ? Version.Parse(currentVersionEntity.Version) : FirstReleasedVersion;
            }
        }

        private static DynamicDataStore GetStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(StorageVersionEntity));
        }

        private static StorageVersionEntity GetCurrentVersionEntity(DynamicDataStore store)
        {
            return store.LoadAll<StorageVersionEntity>().FirstOrDefault();
        }

        public void UpdateStorageVersion(Version newVersion)
        {
            using (var store = GetStore())
            {
                var emptyEntityForTypeInference = new StorageVersionEntity();
                // Reusing the loaded record makes Save overwrite it rather than add a second row;
                // only the first record is ever read or updated.
                var entity = GetCurrentVersionEntity(store) ?? emptyEntityForTypeInference;
                entity.Version = newVersion.ToString();
                store.Save(entity);
            }
        }
    }
}
