/*
 * Immutable pairing of a document id with the translation client's validation errors for that
 * document; both values are fixed at construction.
 */
using AldaLio.Translation.Client;
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Api
{
    public class ValidationResult
    {
        public ValidationResult(int documentId, IReadOnlyCollection<DocumentValidationError> errors)
        {
            DocumentId = documentId;
            Errors = errors;
        }

        public int DocumentId { get; }

        public IReadOnlyCollection<DocumentValidationError> Errors { get; }
    }
}
