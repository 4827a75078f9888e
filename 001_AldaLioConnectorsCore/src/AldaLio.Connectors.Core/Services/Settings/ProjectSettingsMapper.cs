/*
 * Builds project step settings by keeping only the enabled entries of the four connector mapping
 * lists and converting each to the API mapping type. The service list also always gets a demo
 * entry with id -1, enabled and not default.
 */
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Services.Settings
{
   public class ProjectSettingsMapper : IProjectSettingsMapper
   {
      public ProjectStepSettings MapFrom(IConnectorSettings connectorSettings)
      {
         var terminologyMappings = ToApiMappings(connectorSettings.TerminologyMappings).ToArray();
         var workAreaMappings = ToApiMappings(connectorSettings.WorkAreaMappings).ToArray();
         CynevexItemMapping demoService = CreateDemoService();
         // Concat places the demo entry last: with two enabled services the array has three
         // entries. It is added even when no service is enabled, giving a one-entry array.
         var serviceMappings = ToApiMappings(connectorSettings.ServiceMappings).Concat(new[] { demoService }).ToArray();
         var invoicingAccountMappings = ToApiMappings(connectorSettings.InvoicingAccountMappings).ToArray();

         return new ProjectStepSettings(terminologyMappings, workAreaMappings, serviceMappings, invoicingAccountMappings);
      }

      private static IEnumerable<CynevexItemMapping> ToApiMappings(IEnumerable<Core.Settings.CynevexItemMapping> cynevexItemMappings)
      {
         // Filtering happens before mapping, so disabled entries never reach the result and every
         // mapped entry carries IsEnabled true.
         return cynevexItemMappings.Where(m => m.IsEnabled).Select(ToApiMapping);
      }

      protected static CynevexItemMapping ToApiMapping(Core.Settings.CynevexItemMapping cynevexItemMapping)
      {
         return new CynevexItemMapping(
            cynevexItemMapping.CynevexId,
            cynevexItemMapping.Name,
            cynevexItemMapping.IsDefault,
            cynevexItemMapping.IsEnabled);
      }

      private static CynevexItemMapping CreateDemoService()
      {
         return new CynevexItemMapping(-1, "Demo service", false, true);
      }
   }
}
