/*
 * Copies the id, name and default flag one to one between CynevexItemMapping and a plain settings
 * object with settable properties, in both directions.
 */
using AldaLio.Connectors.Core;
using AldaLio.EpiServer.Translation.AddOn.Settings;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Settings
{
    public class CynevexItemMappingDto
    {
        public int CynevexId { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }

        public CynevexItemMapping ToCynevexItemMapping()
        {
            return new CynevexItemMapping(CynevexId, Name, IsDefault);
        }

        /// <summary>
        /// A null mapping makes this throw NullReferenceException on the first property read.
        /// </summary>
        public static CynevexItemMappingDto FromCynevexItemMapping(CynevexItemMapping cynevexItemMapping)
        {
            return new CynevexItemMappingDto
            {
                CynevexId = cynevexItemMapping.CynevexId,
                Name = cynevexItemMapping.Name,
                IsDefault = cynevexItemMapping.IsDefault
            };
        }
    }
}
