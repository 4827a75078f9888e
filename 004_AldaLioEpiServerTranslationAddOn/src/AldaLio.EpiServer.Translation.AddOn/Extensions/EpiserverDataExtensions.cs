/*
 * Extension helpers that turn connector ID objects into plain values and EPiServer content
 * references, parse property IDs, save Dynamic Data Store records with logging, and decide which
 * property data types count as translatable text.
 */
using System;
using EPiServer.Core;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.EpiServer.Translation.AddOn.Extensions
{
    public static class IdExtensions
    {
        /// <summary>
        /// The cast throws InvalidCastException when the Id is not an IntId; GetStringId below
        /// follows the same rule for StringId.
        /// </summary>
        public static int GetIntId(this Id id)
        {
            return ((IntId)id).Id;
        }

        public static string GetStringId(this Id id)
        {
            return ((StringId)id).Id;
        }

        /// <summary>
        /// Needs a StringId whose text ContentReference.Parse accepts.
        /// </summary>
        public static ContentReference ToContentReference(this Id id)
        {
            return ContentReference.Parse(id.GetStringId());
        }
    }

    public static class StringExtensions
    {
        public static Id GetPropertyId(this string propertyId)
        {
            // Numeric text becomes an IntId. Text that IntId.Parse rejects with FormatException
            // falls back to MetadataPropertyId, and any other exception propagates.
            try
            {
                return IntId.Parse(propertyId);
            }
            catch (FormatException)
            {
                return MetadataPropertyId.Parse(propertyId);
            }
        }
    }

    public static class DynamicDataStoreExtensions
    {
        public static Identity Save(this IDynamicData entity, DynamicDataStore store)
        {
            Identity identity = null;

            // Any save failure is logged and swallowed, so the info line below still runs and the
            // method returns null instead of throwing.
            try
            {
                identity = store.Save(entity);
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error("Error occurred during saving an entity", e);
            }

            ConnectorContext.Log.Info(
                $"Saved an entity of type '{entity.GetType()}' to DDS. Given ID: '{entity.Id}'. Returned Identity: '{identity}'");

            return identity;
        }
    }

    public static class PropertyDataTypeExtensions
    {
        public static bool IsTranslatable(this PropertyDataType dataType)
        {
            // Only the two string types qualify, and every other data type is treated as not
            // translatable.
            return
                dataType == PropertyDataType.String
                || dataType == PropertyDataType.LongString;
        }
    }
}
