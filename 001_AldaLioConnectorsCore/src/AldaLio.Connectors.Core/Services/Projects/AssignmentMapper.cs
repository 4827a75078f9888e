/*
 * Turns project data into Assignment objects for the JSON responses, in two forms. A temporary
 * project yields one Assignment per target language in its metadata. Each one gets documents
 * mapped from the project items, a source language taken from the first item, and a status of
 * notStarted while the project is under creation or failed otherwise. Stored assignments become
 * CynevexAssignment objects carrying their CynevexId and a status string from MapStatus. Display
 * names come from the resolver, and document lists come from the document mapper.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Basket;
    using Core.Project;

    public class AssignmentMapper : IAssignmentMapper {
        private readonly ILanguageDisplayNameResolver languageDisplayNameResolver;
        private readonly IDocumentMapper documentMapper;

        public AssignmentMapper(ILanguageDisplayNameResolver languageDisplayNameResolver, IDocumentMapper documentMapper) {
            this.languageDisplayNameResolver = languageDisplayNameResolver;
            this.documentMapper = documentMapper;
        }

        /// <summary>
        /// Example: target languages de-DE and fr-FR with three items give two assignments, each
        /// listing the same three notStarted documents.
        /// </summary>
        public IReadOnlyCollection<Assignment> MapAssignments(ITemporaryProject temporaryProject) {
            return temporaryProject.Metadata.TargetLanguages.Select(
                languageMapping => MapAssignment(temporaryProject, languageMapping.CmsLanguage)).ToList();
        }

        private Assignment MapAssignment(ITemporaryProject temporaryProject, CultureInfo targetLanguage) {
            // First throws InvalidOperationException when the project has no items; the first
            // item's language stands for the source language of the whole project.
            var sourceLanguage = temporaryProject.Items.First().Language.CmsLanguage;
            return new Assignment {
                Status = temporaryProject.Status == TemporaryProjectStatus.UnderCreation ? "notStarted" : "failed",
                TargetLanguageDisplayName = this.languageDisplayNameResolver.ResolveDisplayName(
                    targetLanguage),
                SourceLanguageDisplayName = this.languageDisplayNameResolver.ResolveDisplayName(
                    sourceLanguage),
                TargetLanguage = targetLanguage.Name,
                Documents = this.documentMapper.MapDocuments(temporaryProject.Items).ToArray(),
            };
        }

        public IReadOnlyCollection<Assignment> MapAssignments(IEnumerable<IAssignment> assignments) {
            return assignments.Select(this.MapAssignment).ToList();
        }

        private CynevexAssignment MapAssignment(IAssignment assignment) {
            return new CynevexAssignment {
                SourceLanguageDisplayName = this.languageDisplayNameResolver.ResolveDisplayName(
                    assignment.SourceLanguageMapping.CmsLanguage),
                TargetLanguageDisplayName = this.languageDisplayNameResolver.ResolveDisplayName(
                    assignment.TargetLanguageMapping.CmsLanguage),
                Documents = this.documentMapper.MapDocuments(assignment).ToArray(),
                Status = this.MapStatus(assignment.Status),
                TargetLanguage = assignment.TargetLanguageMapping.CmsLanguage.Name,
                CynevexId = assignment.CynevexId
            };
        }

        /// <summary>
        /// Any status outside the four handled values throws ArgumentOutOfRangeException, which
        /// aborts the whole MapAssignments call.
        /// </summary>
        private string MapStatus(AssignmentStatus assignmentStatus) {
            switch (assignmentStatus) {
                case AssignmentStatus.InProgress:
                    return "inProgress";
                case AssignmentStatus.Finished:
                    return "finished";
                case AssignmentStatus.Cancelled:
                    return "cancelled";
                case AssignmentStatus.Error:
                    return "error";
                default:
                    throw new ArgumentOutOfRangeException(
                        nameof(assignmentStatus), assignmentStatus, "Unknown assignment status.");
            }
        }
    }
}
