/*
 * Holds the project name prefix and the maximum basket item count as one Dynamic Data Store
 * record; the count is 0 when never set.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using System;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings
{
    [Serializable]
    public class GlobalSetting : IDynamicData
    {
        public string ProjectNamePrefix { get; set; }
        public int MaximumBasketItems { get; set; }
        public Identity Id { get; set; }
    }
}
