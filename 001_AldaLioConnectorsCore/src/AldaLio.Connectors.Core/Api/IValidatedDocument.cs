/*
 * Declares a document's validation result: its id, status and error texts.
 */
using System.Collections.Generic;
using AldaLio.Translation.Client;

namespace AldaLio.Connectors.Core.Api
{
    public interface IValidatedDocument
    {
        int Id { get; }

        DocumentValidationStatus Status { get; }

        IReadOnlyCollection<string> Errors { get; }
    }
}
