/*
 * Stores a link-item-collection field as an array of link records. On read, each link is rebuilt
 * and the field is recreated with the parsed field id.
 */
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Serialization;
using AldaLio.Connectors.EpiServer.Fields;

namespace AldaLio.Connectors.EpiServer.Repository.Entities
{
    [DtoId("linkItemCollection")]
    public class ExportedLinkItemCollectionFieldDescriptionDto : ExportedFieldDescriptionDto
    {
        /// <summary>
        /// Defaults to an empty array, so a record made with the constructor never enumerates null.
        /// </summary>
        public ExportedLinkDescriptionDto[] LinkItemDescriptionDtos { get; set; } = new ExportedLinkDescriptionDto[0];

        public static ExportedLinkItemCollectionFieldDescriptionDto FromDescription(ExportedLinkItemCollectionFieldDescription description)
        {
            var target = new ExportedLinkItemCollectionFieldDescriptionDto
            {
                LinkItemDescriptionDtos = description.ExportedLinkDescriptions.Select(ExportedLinkDescriptionDto.FromDescription).ToArray()
            };

            // Links are set first, then the shared FieldId is copied onto the same instance.
            return MapBasePropertiesFrom(description, target);
        }

        protected override ExportedFieldDescription ToDescription(Id fieldId)
        {
            // The rebuilt links are wrapped through ReadOnly before being handed to the
            // description.
            return new ExportedLinkItemCollectionFieldDescription(
                fieldId,
                LinkItemDescriptionDtos.Select(lid => lid.ToDescription()).ReadOnly());
        }
    }
}
