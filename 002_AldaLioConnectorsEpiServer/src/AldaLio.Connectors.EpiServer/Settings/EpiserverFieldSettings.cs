/*
 * Holds the page type property ids, block type ids and metadata properties excluded from
 * translation settings, each kept in its own List.
 */
using AldaLio.Connectors.Core.Settings;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.EpiServer.Settings
{
    public class EpiserverFieldSettings
    {
        public List<int> ExcludedPageTypePropertyIds { get; }
        public List<int> ExcludedBlockTypeIds { get; }
        public List<EpiserverContentTypeMetadataProperty> ExcludedMetadataProperties { get; }

        /// <summary>
        /// The parameterless form starts with three empty lists, which is what
        /// EpiserverConnectorSettings.Empty relies on.
        /// </summary>
        public EpiserverFieldSettings()
        {
            ExcludedBlockTypeIds = new List<int>();
            ExcludedPageTypePropertyIds = new List<int>();
            ExcludedMetadataProperties = new List<EpiserverContentTypeMetadataProperty>();
        }

        /// <summary>
        /// Each input passes through EmptyIfNull and is copied with ToList, so later changes to the
        /// source sequences do not reach these lists.
        /// </summary>
        public EpiserverFieldSettings(IEnumerable<int> excludedPageTypePropertyIds, IEnumerable<int> excludedBlockTypeIds, IEnumerable<EpiserverContentTypeMetadataProperty> excludedMetadataProperties)
        {
            ExcludedPageTypePropertyIds = excludedPageTypePropertyIds.EmptyIfNull().ToList();
            ExcludedBlockTypeIds = excludedBlockTypeIds.EmptyIfNull().ToList();
            ExcludedMetadataProperties = excludedMetadataProperties.EmptyIfNull().ToList();
        }
    }
}
