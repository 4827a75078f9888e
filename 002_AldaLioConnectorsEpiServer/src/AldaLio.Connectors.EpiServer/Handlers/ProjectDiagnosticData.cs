/*
 * Flattens a project into serializable snapshot classes that become Project.xml in the diagnostic
 * report. FromProject copies the project's top-level values and hands the owner, deadline, ID and
 * language details to ProjectDiagnosticMetadata.FromMetadata, which reads the same IProject
 * instance. Both methods return null for a null project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.EpiServer.Handlers
{
    [Serializable]
    public class ProjectDiagnosticData
    {
        public Guid Id { get; set; }

        public int CynevexId { get; set; }

        public DateTimeOffset CreationDate { get; set; }

        public bool WasCreatedInDemoMode { get; set; }

        public bool WasImported { get; set; }

        public bool HasError { get; set; }

        public ProjectDiagnosticMetadata Metadata { get; set; }

        public ProjectStatus Status { get; set; }

        public string Url { get; set; }

        public int WordCount { get; set; }

        /// <summary>
        /// Returns null for a null project; otherwise project.Url must be non-null, since ToString
        /// is called on it.
        /// </summary>
        public static ProjectDiagnosticData FromProject(IProject project)
        {
            if (project == null)
            {
                return null;
            }
            return new ProjectDiagnosticData
            {
                Id = project.Id,
                CynevexId = project.CynevexId,
                CreationDate = project.Created,
                WasCreatedInDemoMode = project.DemoMode,
                HasError = project.HasError,
                WasImported = project.Imported,
                Metadata = ProjectDiagnosticMetadata.FromMetadata(project),
                Status = project.Status,
                Url = project.Url.ToString(),
                WordCount = project.WordsNumber
            };
        }
    }

    /// <summary>
    /// Holds the metadata part of the project snapshot; ProductId is filled from the project's
    /// ServiceId.
    /// </summary>
    [Serializable]
    public class ProjectDiagnosticMetadata
    {
        public string Title { get; set; }

        public string Briefing { get; set; }

        public string PurchaseOrderNumber { get; set; }

        public DateTimeOffset Deadline { get; set; }

        public int? AccountId { get; set; }

        public int? TerminologyId { get; set; }

        public int? ProductId { get; set; }

        public int? WorkAreaId { get; set; }

        public List<string> TargetLanguages { get; set; }

        public string OwnerLogin { get; set; }

        public string OwnerName { get; set; }

        /// <summary>
        /// Takes the whole IProject, whose Assignments and Owner must be non-null. TargetLanguages
        /// gets one CMS language name per assignment, in assignment order. Assignments for "de" and
        /// "fr" give ["de", "fr"], and two assignments with the same target repeat the name.
        /// </summary>
        public static ProjectDiagnosticMetadata FromMetadata(IProject metadata)
        {
            if (metadata == null)
            {
                return null;
            }
            return new ProjectDiagnosticMetadata
            {
                AccountId = metadata.AccountId,
                Deadline = metadata.Deadline,
                ProductId = metadata.ServiceId,
                WorkAreaId = metadata.WorkAreaId,
                TerminologyId = metadata.TerminologyId,
                Briefing = metadata.Briefing,
                Title = metadata.Title,
                TargetLanguages = metadata.Assignments.Select(a => a.TargetLanguageMapping.CmsLanguage.Name).ToList(),
                OwnerLogin = metadata.Owner.Login,
                OwnerName = metadata.Owner.FullName
            };
        }
    }
}
