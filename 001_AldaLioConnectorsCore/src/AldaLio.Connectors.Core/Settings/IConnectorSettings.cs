/*
 * Groups all the connector settings: the connection, the language mappings, and four lists of
 * Cynevex item mappings for terminology, work areas, services and invoicing accounts.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Settings
{
    public interface IConnectorSettings
    {
        IConnectionSettings ConnectionSettings { get; }
        LanguageMappings LanguageMappings { get; }
        List<CynevexItemMapping> TerminologyMappings { get; }
        List<CynevexItemMapping> WorkAreaMappings { get; }
        List<CynevexItemMapping> ServiceMappings { get; }
        List<CynevexItemMapping> InvoicingAccountMappings { get; }
    }
}
