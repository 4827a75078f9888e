/*
 * Converts list element descriptions to and from DTOs, choosing the DTO subtype from the
 * description's runtime type; string elements keep their index and a frame GUID.
 */
using System;
using AldaLio.Connectors.Core.Serialization;
using AldaLio.Connectors.EpiServer.Fields.List;

namespace AldaLio.Connectors.EpiServer.Repository.Entities
{
    public abstract class ExportedListElementDescriptionDto
    {
        public abstract IExportedListElementDescription ToDescription();
        public int Index { get; set; }

        public static ExportedListElementDescriptionDto FromDescription(IExportedListElementDescription description)
        {
            // String elements are tested first, and every other description is treated as a POCO
            // element.
            if (description is ExportedStringElementDescription stringElementDescription)
            {
                return ExportedStringElementDescriptionDto.FromDescription(stringElementDescription);
            }

            // A description that is neither a string element nor a POCO element makes this cast
            // throw InvalidCastException.
            return ExportedPocoElementDescriptionDto.FromDescription((ExportedPocoElementDescription) description);
        }
    }

    [DtoId("stringElement")]
    public class ExportedStringElementDescriptionDto : ExportedListElementDescriptionDto
    {
        public Guid FrameId { get; set; }

        public static ExportedStringElementDescriptionDto FromDescription(ExportedStringElementDescription description)
        {
            // Only Index and FrameId are carried, so ToDescription restores the same pair.
            return new ExportedStringElementDescriptionDto {Index = description.Index, FrameId = description.FrameId};
        }

        public override IExportedListElementDescription ToDescription()
        {
            return new ExportedStringElementDescription(Index, FrameId);
        }
    }
}
