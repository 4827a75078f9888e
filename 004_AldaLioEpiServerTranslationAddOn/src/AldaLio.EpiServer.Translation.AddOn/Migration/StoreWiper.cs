/*
 * Deletes each named dynamic data store; passing true also deletes the stored data.
 */
using System.Collections.Generic;
using EPiServer.Data.Dynamic;

namespace AldaLio.EpiServer.Translation.AddOn.Migration
{
	internal class StoreWiper
	{
		public void Wipe(IEnumerable<string> storeNames)
		{
			foreach (var storeName in storeNames)
			{
				DynamicDataStoreFactory.Instance.DeleteStore(storeName, true);
			}
		}
	}
}
