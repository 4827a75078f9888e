/*
 * Converts temporary and core projects into the API models for the projects overview.
 * MapProjectsInProgress lists every temporary project first and then only the core projects that
 * are still translating. MapCompletedProjects takes each core project that is not translating, so
 * together the two lists split core projects on that one status. Assignments for each project go
 * through the injected IAssignmentMapper, and statuses become ProjectStatusKey strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public class ProjectMapper : IProjectMapper
    {
        private readonly IAssignmentMapper assignmentMapper;

        public ProjectMapper(IAssignmentMapper assignmentMapper)
        {
            this.assignmentMapper = assignmentMapper;
        }

        public IReadOnlyCollection<Project> MapProjectsInProgress(
            IEnumerable<ITemporaryProject> temporaryProjects,
            IEnumerable<IProject> projects)
        {
            // Temporary projects are not filtered, so errored ones show up here as FailedProject
            // with status error.
            var temporaries = temporaryProjects.Select(MapToProject);
            var cynevexProjects = projects.Where(p => p.Status == ProjectStatus.Translating)
                                        .Select(MapProject);

            // ToList runs both lazy queries at this point, so the mapping happens here and not
            // when the caller enumerates the result.
            return temporaries.Concat(cynevexProjects).ToList();
        }

        private Project MapToProject(ITemporaryProject temporaryProject)
        {
            // An errored temporary project becomes a FailedProject that carries its error message
            // key, and any other status gives a plain Project with status underCreation.
            var project = temporaryProject.Status == TemporaryProjectStatus.Error
                ? (Project) new FailedProject
                {
                    ErrorKey = temporaryProject.ErrorMessageKey
                }
                : new Project();

            project.Status = temporaryProject.Status == TemporaryProjectStatus.Error
                ? ProjectStatusKey.Error
                : ProjectStatusKey.UnderCreation;
            project.CorrelationId = temporaryProject.Id;
            project.Name = temporaryProject.Metadata.Title;
            project.WordCount = temporaryProject.WordsNumber;
            project.CreationDate = temporaryProject.Created.ToIso8601String();
            project.Author = MapAuthor(temporaryProject.Metadata.Owner);
            project.Assignments = assignmentMapper.MapAssignments(temporaryProject).ToArray();

            return project;
        }

        /// <summary>
        /// Falls back to the login when the full name is null, empty or whitespace; for example,
        /// FullName "  " returns Login.
        /// </summary>
        private static string MapAuthor(User author) => 
            string.IsNullOrWhiteSpace(author.FullName) 
                ? author.Login 
                : author.FullName;

        public CynevexProject MapProject(IProject project)
        {
            // Error and Cancelled projects become FailedCynevexProject with the project's HasError
            // flag, while Translating and Completed get a plain CynevexProject.
            var cynevexProject = project.Status == ProjectStatus.Error || project.Status == ProjectStatus.Cancelled
                ? new FailedCynevexProject
                {
                    HasError = project.HasError
                }
                : new CynevexProject();

            cynevexProject.Status = MapStatus(project.Status);
            cynevexProject.Author = MapAuthor(project.Metadata.Owner);
            cynevexProject.CynevexId = project.CynevexId;
            cynevexProject.CynevexUrl = project.Url.OriginalString;
            cynevexProject.CorrelationId = project.Id;
            cynevexProject.CreationDate = project.Created.ToIso8601String();
            cynevexProject.Name = project.Metadata.Title;
            cynevexProject.WordCount = project.WordsNumber;
            cynevexProject.Assignments = assignmentMapper
                .MapAssignments(project.Assignments)
                .ToArray();
            return cynevexProject;
        }

        /// <summary>
        /// Any status other than these four throws ArgumentOutOfRangeException, which then
        /// propagates out of MapProject and both list methods.
        /// </summary>
        private static string MapStatus(ProjectStatus status)
        {
            switch (status)
            {
                case ProjectStatus.Translating:
                    return ProjectStatusKey.InProgress;
                case ProjectStatus.Completed:
                    return ProjectStatusKey.Success;
                case ProjectStatus.Cancelled:
                    return ProjectStatusKey.Cancelled;
                case ProjectStatus.Error:
                    return ProjectStatusKey.Error;
                default:
                    throw new ArgumentOutOfRangeException(nameof(status));
            }
        }

        /// <summary>
        /// Every status except Translating counts as completed, including Error and Cancelled,
        /// which MapProject turns into failed entries.
        /// </summary>
        public IReadOnlyCollection<Project> MapCompletedProjects(IEnumerable<IProject> projects) => 
            projects.Where(p => p.Status != ProjectStatus.Translating)
                    .Select(MapProject)
                    .ToList();
    }
}
