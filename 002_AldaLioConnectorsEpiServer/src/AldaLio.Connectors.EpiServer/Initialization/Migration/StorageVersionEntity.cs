/*
 * Store type for the storage version string, for example 11.4.7, kept in AldaLio.StorageVersion,
 * which EPiServer creates and remaps automatically.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration
{
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true, 
        StoreName = "AldaLio.StorageVersion")]
    public class StorageVersionEntity : IDynamicData
    {
        public Identity Id { get; set; }

        public string Version { get; set; }
    }
}
