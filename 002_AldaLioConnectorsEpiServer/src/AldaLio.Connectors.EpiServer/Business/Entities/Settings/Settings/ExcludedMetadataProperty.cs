using EPiServer.Data;
using EPiServer.Data.Dynamic;
using System;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings
{
    /// <summary>
    /// Defines what metadata properties should be hidden in the connector
    /// </summary>
    [Serializable]
    public class ExcludedMetadataProperty : IDynamicData
    {
        public Identity Id { get; set; }

        /// <summary>
        /// Nullable, so an exclusion may be stored with no page type attached.
        /// </summary>
        public int? PageTypeId { get; set; }

        public string PropertyName { get; set; }
    }
}
