/*
 * Base for the record of how a field was exported. FieldImporter matches descriptions to source
 * fields by FieldId.
 */
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Fields
{
    public abstract class ExportedFieldDescription
    {
        public Id FieldId { get; }

        protected ExportedFieldDescription(Id fieldId)
        {
            FieldId = fieldId;
        }
    }
}
