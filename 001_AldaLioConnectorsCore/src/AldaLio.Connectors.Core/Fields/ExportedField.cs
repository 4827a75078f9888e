/*
 * Pairs a field's exported description with the frames it produced. SingleValueField.Export builds
 * one holding exactly one frame.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Fields
{
    public class ExportedField
    {
        public ExportedFieldDescription Description { get; }
        public IReadOnlyCollection<UniqueFrame> ExportedFrames { get; }

        public ExportedField(ExportedFieldDescription description, params UniqueFrame[] exportedFrames)
        {
            Description = description;
            ExportedFrames = exportedFrames;
        }
    }
}
