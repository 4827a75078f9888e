/*
 * Holds a property's id, name and type as three plain strings.
 */
namespace AldaLio.Connectors.EpiServer.Repository.Entities.Basket
{
    public class PropertyMetadataDto
    {
        public string PropertyId { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }
    }
}
