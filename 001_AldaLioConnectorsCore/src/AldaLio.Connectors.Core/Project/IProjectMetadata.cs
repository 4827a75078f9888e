/*
 * Per-user translation project settings: title, briefing, purchase order number, deadline,
 * optional account, terminology, product and work area ids, and target languages. Owner is
 * read-only. Save stores the settings through a repository factory, and Clone copies them into a
 * new instance.
 */
using AldaLio.Connectors.Core.Repository;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace AldaLio.Connectors.Core.Project
{
    public interface IProjectMetadata
    {
        string Title { get; set; }

        string Briefing { get; set; }

        string PurchaseOrderNumber { get; set; }

        DateTimeOffset Deadline { get; set; }

        int? AccountId { get; set; }

        int? TerminologyId { get; set; }

        int? ProductId { get; set; }

        int? WorkAreaId { get; set; }

        List<CultureInfo> TargetLanguages { get; set; }

        User Owner { get; }

        void Save(IProjectMetadataRepositoryFactory metadataRepositoryFactory);
        IProjectMetadata Clone();
    }
}
