/*
 * Builds the Settings.xml snapshot of the connector settings for the diagnostic report.
 * FromTranslationSettings copies the connection key and endpoint and turns each culture mapping
 * into CultureMappingDiagnosticData. It condenses every terminology, work area, service and
 * invoicing-account mapping into a one-line string through GetCynevexMappingShortInfo, and it
 * copies the field exclusion lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Settings;

namespace AldaLio.Connectors.EpiServer.Handlers
{
    [Serializable]
    public class TranslationSettingDiagnosticData
    {
        public string ConnectionKey { get; set; }

        public string ConnectionEndpointUrl { get; set; }

        public bool? DemoModeEnabled { get; set; }

        public string ProjectNamePrefix { get; set; }

        public int MaximumBasketItems { get; set; }

        public List<CultureMappingDiagnosticData> CultureMappings { get; set; }

        public List<string> TerminologyMappings { get; set; }

        public List<string> WorkAreaMappings { get; set; }

        public List<string> ProductMappings { get; set; }

        public List<string> InvoicingAccountMappings { get; set; }

        public List<int> ExcludedPageTypeIds { get; set; }

        public List<int> ExcludedBlockTypeIds { get; set; }

        public List<int> ExcludedFieldIds { get; set; }

        public List<string> ExcludedMetadataPropertyIds { get; set; }

        /// <summary>
        /// Null settings give null. ConnectionSettings and its Endpoint may be null and then leave
        /// their fields null. LanguageMappings, the four mapping lists and FieldSettings are
        /// dereferenced directly, so they must be set. ServiceMappings feed ProductMappings, and
        /// ExcludedPageTypePropertyIds feed ExcludedFieldIds.
        /// </summary>
        public static TranslationSettingDiagnosticData FromTranslationSettings(EpiserverConnectorSettings settings)
        {
            if (settings == null)
            {
                return null;
            }
            // Each excluded metadata property becomes "PageTypeId:Name", so page type 12 with
            // property MetaTitle gives "12:MetaTitle".
            return new TranslationSettingDiagnosticData
            {
                ConnectionKey = settings.ConnectionSettings?.Key,
                ConnectionEndpointUrl = settings.ConnectionSettings?.Endpoint?.OriginalString,
                CultureMappings = settings.LanguageMappings
                    .Select(CultureMappingDiagnosticData.FromEpiCultureMapping)
                    .ToList(),
                TerminologyMappings = settings.TerminologyMappings
                    .Select(GetCynevexMappingShortInfo)
                    .ToList(),
                WorkAreaMappings = settings.WorkAreaMappings
                    .Select(GetCynevexMappingShortInfo)
                    .ToList(),
                ProductMappings = settings.ServiceMappings
                    .Select(GetCynevexMappingShortInfo)
                    .ToList(),
                InvoicingAccountMappings = settings.InvoicingAccountMappings
                    .Select(GetCynevexMappingShortInfo)
                    .ToList(),
                ExcludedBlockTypeIds = settings.FieldSettings.ExcludedBlockTypeIds,
                ExcludedFieldIds = settings.FieldSettings.ExcludedPageTypePropertyIds,
                ExcludedMetadataPropertyIds = settings.FieldSettings.ExcludedMetadataProperties
                    .Select(id => $"{id.PageTypeId}:{id.Name}")
                    .ToList()
            };
        }

        /// <summary>
        /// A mapping with CynevexId 7 and Name Legal becomes "ID:7, NAME:Legal"; a null Name leaves
        /// the text after NAME: empty.
        /// </summary>
        private static string GetCynevexMappingShortInfo(CynevexItemMapping cynevexItemMapping)
        {
            return $"ID:{cynevexItemMapping.CynevexId}, NAME:{cynevexItemMapping.Name}";
        }
    }
}
