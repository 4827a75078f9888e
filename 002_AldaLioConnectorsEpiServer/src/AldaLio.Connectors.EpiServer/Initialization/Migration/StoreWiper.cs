/*
 * Deletes each named Dynamic Data Store; the true argument lets a store be removed even when it
 * still holds data.
 */
using EPiServer.Data.Dynamic;
using System.Collections.Generic;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration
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
