/*
 * Base for connector settings that gathers one connection plus language and item mapping
 * collections, turning absent collections into empty ones so callers can enumerate them without
 * null checks.
 */
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Exceptions;

namespace AldaLio.Connectors.Core.Settings
{
    public abstract class ConnectorSettings : IConnectorSettings
    {
        public IConnectionSettings ConnectionSettings { get; }
        public LanguageMappings LanguageMappings { get; }
        public List<CynevexItemMapping> TerminologyMappings { get; }
        public List<CynevexItemMapping> WorkAreaMappings { get; }
        public List<CynevexItemMapping> ServiceMappings { get; }
        public List<CynevexItemMapping> InvoicingAccountMappings { get; }

        protected ConnectorSettings(
            IConnectionSettings connectionSettings,
            IEnumerable<ILanguageMapping> languageMappings,
            IEnumerable<CynevexItemMapping> terminologyMappings,
            IEnumerable<CynevexItemMapping> workAreaMappings,
            IEnumerable<CynevexItemMapping> serviceMappings,
            IEnumerable<CynevexItemMapping> invoicingAccountMappings)
        {
            // A missing connection is the one input that is rejected, with ConnectorNotConfigured.
            ConnectionSettings = connectionSettings ?? throw new ConnectorNotConfigured();
            LanguageMappings = new LanguageMappings(languageMappings.EmptyIfNull());
            // ToList copies the input into a new list, so later changes to the caller's sequence
            // do not reach these settings, while the exposed lists stay open to Add and Remove.
            TerminologyMappings = terminologyMappings.EmptyIfNull().ToList();
            WorkAreaMappings = workAreaMappings.EmptyIfNull().ToList();
            ServiceMappings = serviceMappings.EmptyIfNull().ToList();
            InvoicingAccountMappings = invoicingAccountMappings.EmptyIfNull().ToList();
        }
    }
}
