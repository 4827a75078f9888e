/*
 * Plain record of one content field: a store identity plus the field's id, name and type.
 */
namespace AldaLio.Connectors.EpiServer.Basket
{
    using EPiServer.Data;

    public class FieldMetadataBlob
    {
        public Identity Id { get; set; }

        public string FieldId { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }
    }
}
