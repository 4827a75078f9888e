/*
 * Copies each named Dynamic Data Store into a new store named after the original plus a suffix,
 * with the same active property mappings, and skips names that have no store. Data is copied as
 * property bags, so no CLR type for the store is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Data.Dynamic;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration
{
    internal class StoreBackupCreator
    {
        public void BackUp(IEnumerable<string> storeNames, string backupStoreSuffix)
        {
            foreach (var storeName in storeNames)
            {
                var storeToBackUp = DynamicDataStoreFactory.Instance.GetStore(storeName);
                if (storeToBackUp == null) continue;

                using (storeToBackUp)
                using (var backupStore = CreateBackupStore(storeToBackUp, backupStoreSuffix))
                {
                    // All bags are loaded into memory before copying, and both stores are disposed
                    // afterwards.
                    BackupPropertyBags(storeToBackUp.LoadAllAsPropertyBag().ToList(), backupStore);
                }
            }
        }

        private static DynamicDataStore CreateBackupStore(DynamicDataStore storeToBackUp, string backupStoreSuffix)
        {
            var storeTypeBag = GetTypeBag(storeToBackUp);
            // For example, AldaLio.Project with suffix 11.4.6 gives AldaLio.Project.11.4.6.
            var storeName = GenerateBackupStoreName(storeToBackUp.Name, backupStoreSuffix);
            return DynamicDataStoreFactory.Instance.CreateStore(storeName, storeTypeBag);
        }

        private static Dictionary<string, Type> GetTypeBag(DynamicDataStore store)
        {
            return store.StoreDefinition.ActiveMappings.ToDictionary(m => m.PropertyName, m => m.PropertyType);
        }

        private static string GenerateBackupStoreName(string storeName, string suffix)
        {
            return $"{storeName}.{suffix}";
        }

        private static void BackupPropertyBags(IEnumerable<PropertyBag> bagsToBackUp, DynamicDataStore backupStore)
        {
            foreach (var propertyBagToBackup in bagsToBackUp)
            {
                // Clearing Id detaches the bag from its identity in the source store, so Save
                // files it as a new item in the backup store.
                propertyBagToBackup.Id = null;
                backupStore.Save(propertyBagToBackup);
            }
        }
    }
}
