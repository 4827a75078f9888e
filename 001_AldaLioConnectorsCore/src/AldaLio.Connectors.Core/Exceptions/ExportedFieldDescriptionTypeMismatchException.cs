/*
 * Raised when a field receives an exported description of the wrong subclass. Null-conditional
 * access lets the message be built even when the field or the description is null.
 */
using System;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class ExportedFieldDescriptionTypeMismatchException : ConnectorException
    {
        public ExportedFieldDescriptionTypeMismatchException(IField field, Type expectedType,
            ExportedFieldDescription actual)
            : base(
                $"Exported frame description type mismatch for field \"{field?.Name}\" ({field?.Id}) of type {field?.GetType()}. Expected {expectedType}, but got {actual?.GetType()}.")
        {
        }
    }
}
