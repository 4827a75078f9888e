/*
 * API-side mapping entry whose id, name and default flag are fixed at construction; only IsEnabled
 * can change later. The constructor takes isDefault before isEnabled.
 */
namespace AldaLio.Connectors.Core.Services.Settings
{
   public class CynevexItemMapping
   {
      public int CynevexId { get; }
      public string Name { get; }
      public bool IsEnabled { get; set; }
      public bool IsDefault { get; }

      public CynevexItemMapping(int cynevexId, string name, bool isDefault, bool isEnabled)
      {
         CynevexId = cynevexId;
         Name = name;
         IsEnabled = isEnabled;
         IsDefault = isDefault;
      }
   }
}
