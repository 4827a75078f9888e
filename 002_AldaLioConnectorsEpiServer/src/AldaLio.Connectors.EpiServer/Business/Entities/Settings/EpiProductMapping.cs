using EPiServer.Data;
using EPiServer.Data.Dynamic;
using System;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Settings
{
    /// <summary>
    /// Represents EPi product - Cynevex product map item
    /// </summary>
    [Serializable]
    public class EpiProductMapping : CynevexMappingBase, IDynamicData
    {
        /// <summary>
        /// Identity of this entry in the Dynamic Data Store.
        /// </summary>
        public Identity Id { get; set; }
    }
}
