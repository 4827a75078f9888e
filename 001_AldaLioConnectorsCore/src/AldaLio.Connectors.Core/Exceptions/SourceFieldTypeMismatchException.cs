/*
 * Raised by SameTypeAs when a source field is not of the target's type. The message names the
 * target field and the source's actual type.
 */
using System;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class SourceFieldTypeMismatchException : ConnectorException
    {
        public SourceFieldTypeMismatchException(Type expectedType, IField target, IField source)
            : base(
                $"Source field type mismatch for field \"{target?.Name}\" ({target?.Id}). Expected {expectedType}, but got {source?.GetType()}.")
        {
        }
    }
}
