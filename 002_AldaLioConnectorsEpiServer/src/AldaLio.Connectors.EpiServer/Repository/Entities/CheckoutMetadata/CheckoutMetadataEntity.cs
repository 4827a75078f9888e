/*
 * Stores checkout metadata as a record with a CheckoutMetadataDto payload, indexed by Author so
 * records can be found per author.
 */
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.EpiServer.Repository.Entities.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.CheckoutMetadata
{
    [EPiServerDataStore(
        AutomaticallyRemapStore = true, 
        AutomaticallyCreateStore = true, 
        StoreName = StoreName.CheckoutMetadata)]    
    public class CheckoutMetadataEntity : JsonEntity<CheckoutMetadataDto>
    {
        [EPiServerDataIndex]
        public string Author { get; set; }
    }
}
