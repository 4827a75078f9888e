/*
 * Describes a single-value field's export by the ID of its one frame. SingleValueField.Import uses
 * that ID to find the translated frame.
 */
using System;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Fields
{
    public class ExportedSingleValueFieldDescription : ExportedFieldDescription
    {
        public Guid FieldValueFrameId { get; }

        public ExportedSingleValueFieldDescription(Id fieldId, Guid fieldValueFrameId) : base(fieldId)
        {
            FieldValueFrameId = fieldValueFrameId;
        }
    }
}
