/*
 * Copies a MetadataPropertyId, a page type id paired with a property name, into a DTO and back.
 */
namespace AldaLio.Connectors.EpiServer.Repository.Entities.Settings
{
    public class MetadataPropertyIdDto
    {
        public int PageTypeId { get; set; }

        public string MetadataPropertyName { get; set; }

        /// <summary>
        /// Both fields go to the constructor as stored; a null MetadataPropertyName is passed on as
        /// null.
        /// </summary>
        public MetadataPropertyId ToMetadataPropertyId()
        {
            return new MetadataPropertyId(PageTypeId, MetadataPropertyName);
        }


        public static MetadataPropertyIdDto FromMetadataPropertyId(MetadataPropertyId metadataPropertyId)
        {
            return new MetadataPropertyIdDto
            {
                PageTypeId = metadataPropertyId.PageTypeId,
                MetadataPropertyName = metadataPropertyId.MetadataPropertyName
            };
        }
    }
}
