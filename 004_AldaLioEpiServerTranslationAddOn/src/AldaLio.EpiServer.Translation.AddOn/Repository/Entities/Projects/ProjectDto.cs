/*
 * Flattens a Project into strings, numbers and arrays that serialize to JSON, and rebuilds it.
 * Metadata and assignments go through their own DTOs, and ProjectEntity stores the result.
 */
using System;
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Project;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities.ProjectMetadata;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Projects {
    public class ProjectDto {
        public Guid Id { get; set; }
        public ProjectMetadataDto Metadata { get; set; }
        public int CynevexId { get; set; }
        public string CynevexUrl { get; set; }
        public AssignmentDto[] Assignments { get; set; }

        public bool IsDemoMode { get; set; }
        /// <summary>
        /// Held as text written by ToIso8601String and read back by ParseAsIso8601Timestamp, so
        /// both must agree on the format.
        /// </summary>
        public string CreationDate { get; set; }
        public int WordCount { get; set; }

        /// <summary>
        /// Stored as the enum's number; casting back does not check that the value is defined.
        /// </summary>
        public int Status { get; set; }
        public string ErrorMessageKey { get; set; }

        /// <summary>
        /// Reads project.Url.OriginalString, so Url must be set. OriginalString keeps the URL text
        /// exactly as it was given.
        /// </summary>
        public static ProjectDto FromProject(Project project) {
            return new ProjectDto {
                Id = project.Id,
                Metadata = ProjectMetadataDto.FromProjectMetadata(project.Metadata),
                IsDemoMode = project.DemoMode,
                CynevexId = project.CynevexId,
                Status = (int) project.Status,
                ErrorMessageKey = project.ErrorMessageKey,
                CreationDate = project.Created.ToIso8601String(),
                WordCount = project.WordsNumber,
                CynevexUrl = project.Url.OriginalString,
                Assignments = project.Assignments.Select(AssignmentDto.FromAssignment).ToArray(),
            };
        }

        /// <summary>
        /// Arguments are positional and must follow the Project constructor's order. CynevexUrl
        /// must be an absolute URI, or new Uri throws UriFormatException.
        /// </summary>
        public Project ToProject() {
            return new Project(Metadata.ToProjectMetadata(),
                Id,
                new Uri(CynevexUrl),
                Assignments.Select(a => a.ToAssignment()).ToList(),
                IsDemoMode,
                CreationDate.ParseAsIso8601Timestamp(),
                WordCount,
                (ProjectStatus) Status,
                ErrorMessageKey, CynevexId);
        }
    }
}
