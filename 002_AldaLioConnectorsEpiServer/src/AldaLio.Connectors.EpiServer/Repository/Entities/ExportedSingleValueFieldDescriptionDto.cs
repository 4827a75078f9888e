/*
 * Stores a single-value field as the Guid of its value frame plus the shared field id.
 */
using System;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Serialization;

namespace AldaLio.Connectors.EpiServer.Repository.Entities
{
    [DtoId("singleValue")]
    public class ExportedSingleValueFieldDescriptionDto : ExportedFieldDescriptionDto
    {
        public Guid FieldValueFrameId { get; set; }

        /// <summary>
        /// Only the frame Guid is set here; MapBasePropertiesFrom then adds FieldId.
        /// </summary>
        public static ExportedSingleValueFieldDescriptionDto FromDescription(ExportedSingleValueFieldDescription description)
        {
            var target = new ExportedSingleValueFieldDescriptionDto
            {
                FieldValueFrameId = description.FieldValueFrameId
            };

            return MapBasePropertiesFrom(description, target);
        }

        /// <summary>
        /// Receives the field id already parsed by the base class into an IntId or a StringId.
        /// </summary>
        protected override ExportedFieldDescription ToDescription(Id fieldId)
        {
            return new ExportedSingleValueFieldDescription(fieldId, FieldValueFrameId);
        }
    }
}
