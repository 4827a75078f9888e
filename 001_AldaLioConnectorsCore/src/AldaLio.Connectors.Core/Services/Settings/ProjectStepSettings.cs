/*
 * Holds the four filtered mapping arrays for the project step, stored as given, plus a per-project
 * document cap.
 */
namespace AldaLio.Connectors.Core.Services.Settings
{
   public class ProjectStepSettings
   {
      public CynevexItemMapping[] TerminologyMappings { get; }
      public CynevexItemMapping[] WorkAreaMappings { get; }
      public CynevexItemMapping[] ServiceMappings { get; }
      public CynevexItemMapping[] InvoicingAccountMappings { get; }
      /// <summary>
      /// Fixed at 200 by the initializer; no constructor parameter sets it.
      /// </summary>
      public int MaxDocumentsPerProject { get; } = 200;

      public ProjectStepSettings(CynevexItemMapping[] terminologyMappings, CynevexItemMapping[] workAreaMappings, CynevexItemMapping[] serviceMappings, CynevexItemMapping[] invoicingAccountMappings)
      {
         TerminologyMappings = terminologyMappings;
         WorkAreaMappings = workAreaMappings;
         ServiceMappings = serviceMappings;
         InvoicingAccountMappings = invoicingAccountMappings;
      }
   }
}
