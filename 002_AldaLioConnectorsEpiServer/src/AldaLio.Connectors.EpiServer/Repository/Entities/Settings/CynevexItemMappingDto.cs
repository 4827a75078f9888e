/*
 * Copies the four fields of a CynevexItemMapping (its id, its name and its default and enabled
 * flags) one to one into a serializable DTO and back. The connector settings use it for the
 * terminology, work area, product and invoicing account lists.
 */
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Settings
{
    public class CynevexItemMappingDto
    {
        public int CynevexId { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        public bool IsEnabled { get; set; }

        public CynevexItemMapping ToCynevexItemMapping()
        {
            return new CynevexItemMapping(CynevexId, Name, IsDefault, IsEnabled);
        }

        public static CynevexItemMappingDto FromCynevexItemMapping(CynevexItemMapping cynevexItemMapping)
        {
            return new CynevexItemMappingDto
            {
                CynevexId = cynevexItemMapping.CynevexId,
                Name = cynevexItemMapping.Name,
                IsDefault = cynevexItemMapping.IsDefault,
                IsEnabled = cynevexItemMapping.IsEnabled
            };
        }
    }
}
