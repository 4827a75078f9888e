/*
 * Converts a block field description, which holds nested field descriptions, to and from a
 * serializable DTO tagged "block", recursing into each nested description in both directions.
 */
using System.Linq;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Serialization;
using AldaLio.Connectors.EpiServer.Fields;

namespace AldaLio.Connectors.EpiServer.Repository.Entities
{
    [DtoId("block")]
    public class ExportedBlockFieldDescriptionDto : ExportedFieldDescriptionDto
    {
        /// <summary>
        /// Defaults to an empty array, so a DTO whose nested list was never set maps back to an
        /// empty description list.
        /// </summary>
        public ExportedFieldDescriptionDto[] BlockPropertyDescriptions { get; set; } = new ExportedFieldDescriptionDto[0];

        internal static ExportedBlockFieldDescriptionDto FromDescription(ExportedBlockFieldDescription description)
        {
            var dto = new ExportedBlockFieldDescriptionDto
                      {
                          BlockPropertyDescriptions = description.BlockPropertyDescriptions.ToDtos()
                      };

            return MapBasePropertiesFrom(description, dto);
        }

        /// <summary>
        /// Rebuilds the block description for fieldId, and converts each nested DTO back through
        /// its own parameterless ToDescription.
        /// </summary>
        protected override Core.Fields.ExportedFieldDescription ToDescription(Id fieldId)
        {
            return new ExportedBlockFieldDescription(fieldId, BlockPropertyDescriptions.Select(d => d.ToDescription()));
        }
    }
}
