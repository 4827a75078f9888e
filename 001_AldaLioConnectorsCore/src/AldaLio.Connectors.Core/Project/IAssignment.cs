/*
 * Declares one target-language assignment of a project. It holds its translated items, status,
 * Cynevex id, and source and target language mappings. Import brings in the delivered documents
 * using the field repository and item importer passed in by the caller. Cancel and Fail change the
 * outcome, and Fail takes the exception that caused it.
 */
using System;
using System.Collections.Generic;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Project
{
    public interface IAssignment
    {
        List<ITranslatedItem> TranslatedItems { get; set; }

        AssignmentStatus Status { get; }

        int CynevexId { get; set; }

        ILanguageMapping SourceLanguageMapping { get; set; }

        ILanguageMapping TargetLanguageMapping { get; set; }

        bool Imported { get; }

        bool HasError { get; }

        void Import(
            IProject project,
            IEnumerable<DeliveredDocument> deliveredDocuments,
            IProjectFieldsRepository fieldRepository,
            IItemImporter itemImporter);

        void Cancel();

        void Fail(Exception exception);
    }
}
