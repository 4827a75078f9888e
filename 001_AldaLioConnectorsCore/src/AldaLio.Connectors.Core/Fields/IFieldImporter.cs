/*
 * Declares importing delivered frames into target fields. The import uses the source fields and
 * the exported field descriptions, and the outcome is reported as a FramesImportResult.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Fields
{
    public interface IFieldImporter
    {
        FramesImportResult ImportFields(
            IEnumerable<IField> sourceFields,
            IEnumerable<IField> targetFields,
            IEnumerable<ExportedFieldDescription> descriptions,
            IEnumerable<UniqueFrame> deliveredFrames);
    }
}
