/*
 * Stores one element of a list field: its Index plus the descriptions of its nested fields. Those
 * nested fields use the same base conversion as top-level fields.
 */
using System.Linq;
using AldaLio.Connectors.Core.Serialization;
using AldaLio.Connectors.EpiServer.Fields.List;

namespace AldaLio.Connectors.EpiServer.Repository.Entities
{
    [DtoId("pocoElement")]
    public class ExportedPocoElementDescriptionDto : ExportedListElementDescriptionDto
    {
        /// <summary>
        /// Defaults to empty so that ToDescription works on a new instance.
        /// </summary>
        public ExportedFieldDescriptionDto[] FieldDescriptions { get; set; } = new ExportedFieldDescriptionDto[0];

        public static ExportedPocoElementDescriptionDto FromDescription(ExportedPocoElementDescription description)
        {
            return new ExportedPocoElementDescriptionDto
            {
                Index = description.Index,
                FieldDescriptions = description.FieldDescriptions.ToDtos()
            };
        }

        /// <summary>
        /// Each nested field is rebuilt through the base ToDescription, which parses its stored
        /// field id.
        /// </summary>
        public override IExportedListElementDescription ToDescription()
        {
            return new ExportedPocoElementDescription(Index,
                FieldDescriptions.Select(d => d.ToDescription()));
        }
    }
}
