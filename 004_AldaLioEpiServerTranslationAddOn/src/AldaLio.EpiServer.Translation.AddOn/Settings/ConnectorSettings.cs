using System.Collections.Generic;
using System.Linq;

namespace AldaLio.EpiServer.Translation.AddOn.Settings
{
    public class ConnectorSettings
    {
        /// <summary>
        /// A connection object containing API settings.
        /// </summary>
        public ConnectionSettings ConnectionSettings { get; }

        public GlobalSettings GlobalSettings { get; }
        /// <summary>
        /// A list of Mapping objects containing mappings between translators in the Cynevex connector to languages in the CMS.
        /// </summary>
        public List<CultureMapping> CultureMappings { get; }

        /// <summary>
        /// A list of Mapping objects containing mappings terminology in the Cynevex connector to languages in the CMS.
        /// </summary>
        public List<CynevexItemMapping> TerminologyMappings { get; }

        /// <summary>
        /// A list of Mapping objects containing mappings work areas in the Cynevex connector to languages in the CMS.
        /// </summary>
        public List<CynevexItemMapping> WorkAreaMappings { get; }

        /// <summary>
        /// A list of Mapping objects containing mappings products in the Cynevex connector to languages in the CMS.
        /// </summary>
        public List<CynevexItemMapping> ProductMappings { get; }

        /// <summary>
        /// A list of Mapping objects containing mappings invoicing accounts in the Cynevex connector to languages in the CMS.
        /// </summary>
        public List<CynevexItemMapping> InvoicingAccountMappings { get; }

        /// <summary>
        /// Optional list of page type ids to be excluded from the field exports.
        /// </summary>
        public FieldSettings FieldSettings { get; }

        /// <summary>
        /// Every argument may be null and is replaced by an empty default, so no property is ever
        /// null. The mapping sequences are copied into new lists, so later changes to the passed
        /// sequences do not show here.
        /// </summary>
        public ConnectorSettings(ConnectionSettings connectionSettings,
                                 GlobalSettings globalSettings,
                                 IEnumerable<CultureMapping> cultureMappings,
                                 IEnumerable<CynevexItemMapping> terminologyMappings,
                                 IEnumerable<CynevexItemMapping> workAreaMappings,
                                 IEnumerable<CynevexItemMapping> productMappings,
                                 IEnumerable<CynevexItemMapping> invoicingAccountMappings,
                                 FieldSettings fieldSettings)
        {
            // The default has no key, no endpoint and demo mode off.
            ConnectionSettings = connectionSettings ?? new ConnectionSettings(null, null, false);
            // The default has no project name prefix and a basket item limit of 0.
            GlobalSettings = globalSettings ?? new GlobalSettings(null, 0);
            CultureMappings = cultureMappings.EmptyIfNull().ToList();
            TerminologyMappings = terminologyMappings.EmptyIfNull().ToList();
            WorkAreaMappings = workAreaMappings.EmptyIfNull().ToList();
            ProductMappings = productMappings.EmptyIfNull().ToList();
            InvoicingAccountMappings = invoicingAccountMappings.EmptyIfNull().ToList();
            // The default excludes nothing.
            FieldSettings = fieldSettings ?? new FieldSettings(null, null, null, null);
        }
    }
}
