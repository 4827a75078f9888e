using EPiServer.Data;
using EPiServer.Data.Dynamic;
using System;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings
{
    /// <summary>
    /// Key and Endpoint are plain strings with no format check here.
    /// </summary>
    [Serializable]
    public class Connection : IDynamicData
    {
        public Identity Id { get; set; }

        /// <summary>
        /// Represents Cynevex API key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Represents Cynevex API endpoint to be connected
        /// </summary>
        public string Endpoint { get; set; }

        /// <summary>
        /// Allows offline demo
        /// </summary>
        public bool DemoMode { get; set; }
    }
}
