/*
 * Connector settings for this CMS: the base mappings plus field exclusions and a projects flag.
 * Empty gives a starting instance with default connection settings and no mappings or exclusions.
 */
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Settings;
using System;
using System.Collections.Generic;

namespace AldaLio.Connectors.EpiServer.Settings
{
    public class EpiserverConnectorSettings : ConnectorSettings
    {
        public EpiserverFieldSettings FieldSettings { get; }

        /// <summary>
        /// Unlike FieldSettings, this has a setter, so the flag can change after construction.
        /// </summary>
        public bool EnableEpiserverProjects { get; set; }

        public EpiserverConnectorSettings(IConnectionSettings connectionSettings, IEnumerable<ILanguageMapping> languageMappings, IEnumerable<CynevexItemMapping> terminologyMappings, IEnumerable<CynevexItemMapping> workAreaMappings, IEnumerable<CynevexItemMapping> serviceMappings, IEnumerable<CynevexItemMapping> invoicingAccountMappings, EpiserverFieldSettings fieldSettings, bool enableEpiserverProjects)
            : base(connectionSettings, languageMappings, terminologyMappings, workAreaMappings, serviceMappings, invoicingAccountMappings)
        {
            // FieldSettings is never null after construction, and EpiserverSettingsMapper reads
            // its lists without checking for null.
            FieldSettings = fieldSettings ?? throw new ArgumentNullException(nameof(fieldSettings));
            EnableEpiserverProjects = enableEpiserverProjects;
        }

        public static EpiserverConnectorSettings Empty(IEndpointConfiguration endpointConfiguration)
        {
            return new EpiserverConnectorSettings(Core.Settings.ConnectionSettings.Default(endpointConfiguration), new List<ILanguageMapping>(), NoCynevexMappings(), NoCynevexMappings(), NoCynevexMappings(), NoCynevexMappings(), new EpiserverFieldSettings(), enableEpiserverProjects: false);
        }

        private static List<CynevexItemMapping> NoCynevexMappings() => new List<CynevexItemMapping>();
    }
}
