/*
 * Stores a list field as an array of element records. Each element is converted through
 * ExportedListElementDescriptionDto in both directions.
 */
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Serialization;
using AldaLio.Connectors.EpiServer.Fields.List;

namespace AldaLio.Connectors.EpiServer.Repository.Entities
{
    [DtoId("list")]
    public class ExportedListFieldDescriptionDto : ExportedFieldDescriptionDto
    {
        /// <summary>
        /// Starts as an empty array so that ToDescription can enumerate it on a new instance.
        /// </summary>
        public ExportedListElementDescriptionDto[] ListElementDescriptions { get; set; } = new ExportedListElementDescriptionDto[0];

        public static ExportedListFieldDescriptionDto FromDescription(ExportedListFieldDescription description)
        {
            var target = new ExportedListFieldDescriptionDto
            {
                ListElementDescriptions = description.ListElementDescriptions.Select(ExportedListElementDescriptionDto.FromDescription).ToArray()
            };

            // The elements are mapped first; only the field id is added by the base helper.
            return MapBasePropertiesFrom(description, target);
        }

        protected override ExportedFieldDescription ToDescription(Id fieldId)
        {
            // Element conversion is lazy: the Select is passed on without being materialised here.
            return new ExportedListFieldDescription(
                fieldId,
                ListElementDescriptions.Select(d => d.ToDescription()));                
        }
    }
}
