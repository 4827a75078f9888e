/*
 * Turns core project data into Assignment responses in two cases. A temporary project yields one
 * assignment per target language, and existing assignments yield CynevexAssignment objects.
 * Display names come from the language resolver and document lists from the document mapper, while
 * statuses become fixed strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public class AssignmentMapper : IAssignmentMapper
    {
        private readonly ILanguageDisplayNameResolver languageDisplayNameResolver;
        private readonly IDocumentMapper documentMapper;

        public AssignmentMapper(ILanguageDisplayNameResolver languageDisplayNameResolver, IDocumentMapper documentMapper)
        {
            this.languageDisplayNameResolver = languageDisplayNameResolver;
            this.documentMapper = documentMapper;
        }

        /// <summary>
        /// Produces one assignment per target language, each listing every project item; for
        /// example, two target languages and three items give two assignments of three documents
        /// each.
        /// </summary>
        public IReadOnlyCollection<Assignment> MapAssignments(ITemporaryProject temporaryProject)
        {
            return temporaryProject.Metadata.TargetLanguages.Select(l => MapAssignment(temporaryProject, l)).ToList();
        }

        private Assignment MapAssignment(ITemporaryProject temporaryProject, System.Globalization.CultureInfo targetLanguage)
        {
            // The source language comes from the first item, so all items are treated as sharing
            // it; First throws InvalidOperationException if Items is empty.
            var sourceLanguage = temporaryProject.Items.First().Language.CmsLanguage;
            return new Assignment
                   {
                       Status = MapTemporaryProjectStatus(temporaryProject.Status),
                       TargetLanguageDisplayName = languageDisplayNameResolver.ResolveDisplayName(targetLanguage),
                       SourceLanguageDisplayName = languageDisplayNameResolver.ResolveDisplayName(sourceLanguage),
                       Documents = documentMapper.MapDocuments(temporaryProject.Items).ToArray()
                   };
        }

        /// <summary>
        /// Only Created maps to notStarted; every other temporary project status is reported as
        /// failed.
        /// </summary>
        private string MapTemporaryProjectStatus(TemporaryProjectStatus temporaryProjectStatus)
        {
            return temporaryProjectStatus == TemporaryProjectStatus.Created ? "notStarted" : "failed";
        }

        /// <summary>
        /// Existing assignments map one to one, and each response keeps the assignment's CynevexId.
        /// </summary>
        public IReadOnlyCollection<Assignment> MapAssignments(IEnumerable<IAssignment> assignments)
        {
            return assignments.Select(MapAssignment).ToList();
        }

        private CynevexAssignment MapAssignment(IAssignment assignment)
        {
            return new CynevexAssignment
                   {
                       SourceLanguageDisplayName = languageDisplayNameResolver.ResolveDisplayName(assignment.SourceLanguageMapping.CmsLanguage),
                       TargetLanguageDisplayName = languageDisplayNameResolver.ResolveDisplayName(assignment.TargetLanguageMapping.CmsLanguage),
                       Documents = documentMapper.MapDocuments(assignment).ToArray(),
                       Status = MapStatus(assignment.Status),
                       CynevexId = assignment.CynevexId
                   };
        }

        /// <summary>
        /// Translates assignment states into the strings clients receive, with Failed becoming
        /// error; any value not listed throws rather than sending an unknown status.
        /// </summary>
        private string MapStatus(AssignmentStatus assignmentStatus)
        {
            switch (assignmentStatus)
            {
                case AssignmentStatus.InProgress:
                    return "inProgress";
                case AssignmentStatus.Finished:
                    return "finished";
                case AssignmentStatus.Cancelled:
                    return "cancelled";
                case AssignmentStatus.Failed:
                    return "error";
                default:
                    throw new ArgumentOutOfRangeException(nameof(assignmentStatus), assignmentStatus, "Unknown assignment status.");
            }
        }
    }
}
