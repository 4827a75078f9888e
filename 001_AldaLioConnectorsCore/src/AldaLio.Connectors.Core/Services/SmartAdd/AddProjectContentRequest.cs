/*
 * Request carrying a project id string; it counts as valid only when that string parses as a
 * non-empty GUID.
 */
using System;

namespace AldaLio.Connectors.Core.Services.SmartAdd
{
   public class AddProjectContentRequest
   {
      public string ProjectId { get; set; }

      private bool IsProjectIdValid()
      {
         Guid guid;
         // Checks short-circuit left to right: blank or unparseable text fails before the
         // empty-GUID test, and the empty GUID parses but is still rejected.
         return !string.IsNullOrWhiteSpace(ProjectId) && Guid.TryParse(ProjectId, out guid) && guid != Guid.Empty;
      }

      public bool IsValid()
      {
         return IsProjectIdValid();
      }
   }
}
