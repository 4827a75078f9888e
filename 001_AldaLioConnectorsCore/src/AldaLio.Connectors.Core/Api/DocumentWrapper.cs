/*
 * Adapts a client-library document to IDocument, so validation results come back as
 * ValidatedDocumentWrapper instances.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AldaLio.Translation.Client;
using CynevexDocument = AldaLio.Translation.Client.Document;

namespace AldaLio.Connectors.Core.Api
{
    internal class DocumentWrapper : IDocument
    {
        private readonly CynevexDocument document;

        public DocumentWrapper(CynevexDocument document)
        {
            this.document = document;
        }

        public int Id => this.document.Id;

        /// <summary>
        /// First requests validation directly. If that throws InvalidOperationException, it waits
        /// instead for the document's validation through the static lookup by id. Both paths use
        /// the same cancellation token and wrap the result the same way.
        /// </summary>
        public async Task<IValidatedDocument> Validate(CancellationToken cancellationToken)
        {
            try
            {
                return await this.RequestValidation(cancellationToken);
            }
            catch (InvalidOperationException)
            {
                return await this.WaitForAlreadyRequestedValidation(cancellationToken);
            }
        }

        private async Task<IValidatedDocument> RequestValidation(CancellationToken cancellationToken)
        {
            var validatedDocument = await this.document.ValidateAsync(cancellationToken);
            return new ValidatedDocumentWrapper(validatedDocument);
        }

        private async Task<IValidatedDocument> WaitForAlreadyRequestedValidation(CancellationToken cancellationToken)
        {
            var validatedDocument = await CynevexDocument.WaitForValidationAsync(this.document.Id, cancellationToken);
            return new ValidatedDocumentWrapper(validatedDocument);
        }
    }
}
