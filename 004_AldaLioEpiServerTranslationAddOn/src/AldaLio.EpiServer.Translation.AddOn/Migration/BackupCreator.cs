/*
 * Builds a backup dynamic data store that copies another store's active property mappings, named
 * "<store>.<suffix>", and copies property bags into it. Each bag's Id is cleared before saving so
 * the backup store gives it a fresh identity and does not reuse the source one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Data.Dynamic;

namespace AldaLio.EpiServer.Translation.AddOn.Migration
{
	internal class StoreBackupCreator
    {
		private static DynamicDataStore CreateBackupStore(DynamicDataStore storeToBackUp, string backupStoreSuffix)
		{
			var typeBag = GetTypeBag(storeToBackUp);
			var backupStoreName = GenerateBackupStoreName(storeToBackUp.Name, backupStoreSuffix);

			return DynamicDataStoreFactory.Instance.CreateStore(backupStoreName, typeBag);
		}

		private static Dictionary<string, Type> GetTypeBag(DynamicDataStore store)
		{
			// ToDictionary throws if two active mappings share a property name.
			return
				store.StoreDefinition.ActiveMappings.ToDictionary(m => m.PropertyName, m => m.PropertyType);
		}

		private static string GenerateBackupStoreName(string storeName, string suffix)
		{
			// For example, storeName "A" with suffix "3.3.4" gives "A.3.3.4".
			return String.Format("{0}.{1}", storeName, suffix);
		}

		private static void BackupPropertyBags(IEnumerable<PropertyBag> bagsToBackUp, DynamicDataStore backupStore)
		{
			foreach (var bag in bagsToBackUp)
			{
				// This changes the caller's bag objects: once the loop has run, they no longer
				// carry their source identities.
				bag.Id = null;
				backupStore.Save(bag);
			}
		}
    }
}
