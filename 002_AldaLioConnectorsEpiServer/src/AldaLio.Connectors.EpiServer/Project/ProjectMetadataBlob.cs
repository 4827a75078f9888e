/*
 * Dynamic Data Store record of the options chosen for a project: owner login, title, briefing,
 * order number, deadline, target language names and optional account, terminology, product and
 * work area ids.
 */
namespace AldaLio.Connectors.EpiServer.Project
{
    using System;
    using System.Collections.Generic;

    using EPiServer.Data;
    using EPiServer.Data.Dynamic;

    public class ProjectMetadataBlob : IDynamicData
    {
        public Identity Id { get; set; }

        public string UserLogin { get; set; }

        public string Title { get; set; }

        public string Briefing { get; set; }

        public string PurchaseOrderNumber { get; set; }

        public DateTime Deadline { get; set; }

        /// <summary>
        /// Nullable ids keep an unset choice distinct from 0.
        /// </summary>
        public int? AccountId { get; set; }

        public int? TerminologyId { get; set; }

        public int? ProductId { get; set; }

        public int? WorkAreaId { get; set; }

        public List<string> TargetLanguages { get; set; }
    }
}
