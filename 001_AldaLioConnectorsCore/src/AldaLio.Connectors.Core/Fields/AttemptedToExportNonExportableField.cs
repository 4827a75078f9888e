/*
 * Exception raised when an export is attempted on a field that can't be exported; the message
 * names the field's runtime type, which is left blank for a null field.
 */
using AldaLio.Connectors.Core.Exceptions;

namespace AldaLio.Connectors.Core.Fields
{
    public class AttemptedToExportNonExportableField : ConnectorException
    {
        public AttemptedToExportNonExportableField(IField field)
            : base($"Attempted to export a non-exportable field of type {field?.GetType()}.")
        {

        }
    }
}
