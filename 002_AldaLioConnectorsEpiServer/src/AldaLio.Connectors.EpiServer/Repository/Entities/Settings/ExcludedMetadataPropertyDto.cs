/*
 * Stores one excluded metadata property as a page type id and a property name. It converts to and
 * from EpiserverContentTypeMetadataProperty, whose Name becomes PropertyName and is passed back as
 * the second constructor argument.
 */
namespace AldaLio.Connectors.EpiServer.Repository.Entities.Settings
{
    public class ExcludedMetadataPropertyDto
    {
        public int PageTypeId { get; set; }
        public string PropertyName { get; set; }
        
        public static ExcludedMetadataPropertyDto FromExcludedMetadata(EpiserverContentTypeMetadataProperty metadataField)
        {
            return new ExcludedMetadataPropertyDto
            {
                PageTypeId = metadataField.PageTypeId,
                PropertyName = metadataField.Name
            };
        }

        public EpiserverContentTypeMetadataProperty ToExcludedMetadataField()
        {
            return new EpiserverContentTypeMetadataProperty(PageTypeId, PropertyName);
        }
    }
}
