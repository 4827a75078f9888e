/*
 * Adds a Save extension to any IDynamicData that calls DynamicDataStore.Save, logs a failure
 * instead of throwing it, and returns the Identity the store gives back.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using System;

namespace AldaLio.Connectors.EpiServer.Extensions
{
    public static class DynamicDataStoreExtensions
    {
        public static Identity Save(this IDynamicData entity, DynamicDataStore store)
        {
            // If the store throws, the exception is only logged and id stays null, so a caller
            // must check for a null result.
            Identity id = null;
            try
            {
                id = store.Save(entity);
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error occurred during saving an entity", ex);
            }

            // This runs after a failure too, logging the entity's own Id next to the returned
            // Identity.
            ConnectorContext.Log.Info($"Saved an entity of type '{entity.GetType()}' to DDS. Given ID: '{entity.Id}'. Returned Identity: '{id}'");
            return id;
        }
    }
}
