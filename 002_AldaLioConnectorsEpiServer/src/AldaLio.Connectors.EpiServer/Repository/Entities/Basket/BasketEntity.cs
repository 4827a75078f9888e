/*
 * Persists a basket as a store record whose payload is a BasketItemDto array, with an indexed
 * Owner property so records can be queried per owner.
 */
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.EpiServer.Repository.Entities.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Basket
{
    [EPiServerDataStore(
        AutomaticallyRemapStore = true,
        AutomaticallyCreateStore = true,
        StoreName = StoreName.Basket)]
    public class BasketEntity : JsonEntity<BasketItemDto[]>
    {
        [EPiServerDataIndex]
        public string Owner { get; set; }
    }
}
