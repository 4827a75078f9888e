/*
 * Adapts the client library's ValidatedDocument to IValidatedDocument by forwarding the id and
 * status. It exposes errors as plain message strings.
 */
using System.Collections.Generic;
using System.Linq;
using AldaLio.Translation.Client;

namespace AldaLio.Connectors.Core.Api
{
    internal class ValidatedDocumentWrapper : IValidatedDocument
    {
        private readonly ValidatedDocument validatedDocument;

        public ValidatedDocumentWrapper(ValidatedDocument validatedDocument)
        {
            this.validatedDocument = validatedDocument;
        }

        public int Id => validatedDocument.Id;

        public DocumentValidationStatus Status => validatedDocument.Status;

        /// <summary>
        /// Messages are returned only when Status is Failed; any other status gives a new empty
        /// list even if the wrapped document holds errors. Each read builds a new list.
        /// </summary>
        public IReadOnlyCollection<string> Errors => validatedDocument.Status == DocumentValidationStatus.Failed ?
            validatedDocument.Errors.Select(e => e.Message).ToList() : new List<string>();
    }
}
