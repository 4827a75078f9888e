using System;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Settings
{
    /// <summary>
    /// Nothing here stops several mappings in one list from setting Default.
    /// </summary>
    [Serializable]
    public abstract class CynevexMappingBase
    {
        /// <summary>
        /// Id in Cynevex
        /// </summary>
        public int CynevexId { get; set; }
        
        /// <summary>
        /// Default item in Cynevex
        /// </summary>
        public bool Default { get; set; }
        public string Name { get; set; }
    }
}
