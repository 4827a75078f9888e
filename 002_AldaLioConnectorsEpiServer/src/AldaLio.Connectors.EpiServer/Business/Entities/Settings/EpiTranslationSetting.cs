/*
 * Gathers all connector settings into one serializable object: the connection, global settings,
 * culture mappings, four Cynevex mapping lists and field settings.
 */
using AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings;
using System;
using System.Collections.Generic;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Settings
{
    /// <summary>
    /// Represents Connector settings
    /// </summary>    
    [Serializable]
    public class EpiTranslationSetting
    {        
        /// <summary>
        /// No member is initialized here, so each one, lists included, stays null until it is
        /// assigned.
        /// </summary>
        public Connection Connection { get; set; }
        
        // General settings
        public GlobalSetting GlobalSetting { get; set; }

        // Language mappings
        public List<EpiCultureMapping> CultureMappings { get; set; }

        public List<EpiTerminologyMapping> TerminologyMappings { get; set; }

        public List<EpiWorkAreaMapping> WorkAreaMappings { get; set; }

        public List<EpiProductMapping> ProductMappings { get; set; }

        public List<EpiInvoicingAccountMapping> InvoicingAccountMappings { get; set; }

        /// <summary>
        /// FieldSettings is itself a list of per-template settings that also carries the exclusion
        /// lists.
        /// </summary>
        public FieldSettings FieldSettings { get; set; }
    }
}
