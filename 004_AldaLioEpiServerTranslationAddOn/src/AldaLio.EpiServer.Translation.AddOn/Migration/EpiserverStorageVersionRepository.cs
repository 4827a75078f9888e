/*
 * Reads and writes the data storage version as a single StorageVersionEntity record in the dynamic
 * data store. The version is stored as a string and parsed back into a System.Version when read.
 */
using System;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core.Migration;

namespace AldaLio.EpiServer.Translation.AddOn.Migration
{
    public class EpiserverStorageVersionRepository : IStorageVersionRepository
    {
        /// <summary>
        /// Data with no version record is treated as coming from release 3.3.4.
        /// </summary>
        private static readonly Version FirstReleasedVersion = new Version(3, 3, 4);

        public Version GetStorageVersion()
        {
            var store = GetStore();
            var currentVersionEntity = GetCurrentVersionEntity(store);

            // Version.Parse throws if the stored string is not a valid version.
            return currentVersionEntity == null ? FirstReleasedVersion :
                Version.Parse(currentVersionEntity.Version);
        }

        private static DynamicDataStore GetStore()
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(typeof(StorageVersionEntity));
            return store;
        }

        private static StorageVersionEntity GetCurrentVersionEntity(DynamicDataStore store)
        {
            // Only the first record LoadAll returns is used, and a missing record yields null.
            return store.LoadAll<StorageVersionEntity>().FirstOrDefault();
        }

        public void UpdateStorageVersion(Version newVersion)
        {
            var store = GetStore();
            // On the first update there is no record yet, so a new one is created; later updates
            // overwrite that same record.
            var currentVersionEntity = GetCurrentVersionEntity(store) ?? new StorageVersionEntity();

            currentVersionEntity.Version = newVersion.ToString();

            store.Save(currentVersionEntity);
        }
    }
}
