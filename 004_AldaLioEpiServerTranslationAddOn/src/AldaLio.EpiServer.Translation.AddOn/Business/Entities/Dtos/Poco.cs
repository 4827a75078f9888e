/*
 * Plain data holders with no logic: an assignment carries its status, language pair and documents,
 * and a project links its cynevex id to the EpiServer guid.
 */
namespace AldaLio.EpiServer.Translation.AddOn.Business.Entities.Dtos
{
    using System;
    using System.Collections.Generic;

    public class AssignmentPoco
    {
        public int CynevexId { get; set; }

        public string StatusName { get; set; }

        public string StatusDescription { get; set; }

        public string SourceLanguage { get; set; }

        public string TargetLanguage { get; set; }

        /// <summary>
        /// No initializer, so this stays null until set, and code reading it must check before
        /// iterating.
        /// </summary>
        public List<DocumentPoco> Documents { get; set; }

        public string Error { get; set; }
    }

    public class DocumentPoco
    {
        public string StatusDescription { get; set; }

        public string StatusName { get; set; }

        public string Exception { get; set; }

        public string TranslatedItemPath { get; set; }

        public string ItemPath { get; set; }

        public int DocumentId { get; set; }
    }

    public class ProjectPoco
    {
        public string StatusDescription { get; set; }

        public string StatusName { get; set; }

        public string ProjectName { get; set; }
        public string CreatedBy { get; set; }

        /// <summary>
        /// Nullable, so a project with no count stays distinct from a count of zero.
        /// </summary>
        public int? WordCount { get; set; }

        public string Created { get; set; }

        /// <summary>
        /// Kept beside the string in Created, and nothing here keeps the two in step.
        /// </summary>
        public DateTimeOffset? CreatedDatetime { get; set; }

        /// <summary>
        /// The id of the project in AldaLio cynevex
        /// </summary>
        public int LwProjectId { get; set; }

        /// <summary>
        /// The guid of the project on EpiServer end
        /// </summary>
        public Guid EpiProjectId { get; set; }

        public string CynevexUrl { get; set; }

        public string Exception { get; set; }
    }
}
