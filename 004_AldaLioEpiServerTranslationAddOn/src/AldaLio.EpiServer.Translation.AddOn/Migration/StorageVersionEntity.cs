/*
 * Dynamic data entity holding the storage version as a string, in a fixed-name store that is
 * created and remapped automatically.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;

namespace AldaLio.EpiServer.Translation.AddOn.Migration {
    [EPiServerDataStore(AutomaticallyCreateStore = true, AutomaticallyRemapStore = true, StoreName = "AldaLio.StorageVersion")]
    public class StorageVersionEntity : IDynamicData
    {
        public Identity Id { get; set; }
        public string Version { get; set; }
    }
}
