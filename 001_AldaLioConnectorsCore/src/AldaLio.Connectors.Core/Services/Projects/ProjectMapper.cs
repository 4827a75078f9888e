/*
 * Maps persisted projects and temporary projects into the Project view models sent to the client.
 * Two private overloads named MapProjectWithoutAssignments build the base model: one takes an
 * ITemporaryProject, and the other takes an IProject and returns a CynevexProject. The public
 * MapProject overloads add assignments through the assignment mapper, while the list methods leave
 * Assignments empty and sort the results. Statuses become fixed lowercase strings, through
 * MapStatus for persisted projects or through a failed or under-creation choice for temporary
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Core.Services.Projects
{
    public class ProjectMapper : IProjectMapper
    {
        private readonly IAssignmentMapper assignmentMapper;

        public ProjectMapper(IAssignmentMapper assignmentMapper)
        {
            this.assignmentMapper = assignmentMapper;
        }

        public IReadOnlyCollection<Project> MapProjectsInProgress(
            IEnumerable<ITemporaryProject> temporaryProjects, IEnumerable<IProject> projects)
        {
            // Select picks the IProject overload here by element type; the result can be
            // concatenated with plain Projects because CynevexProject converts to Project.
            var mappedInProgressProjects =
                projects
                    .Where(p => p.Status == ProjectStatus.InProgress)
                    .Select(MapProjectWithoutAssignments);

            var mappedTemporaryProjects = temporaryProjects.Select(MapProjectWithoutAssignments);

            // Temporary projects come first in the sequence, but the final order is set by Sorted,
            // which is stable, so this order only survives between entries with equal date and
            // name.
            var projectsInProgress = mappedTemporaryProjects.Concat(mappedInProgressProjects);
            return Sorted(projectsInProgress);
        }

        public Project MapProject(ITemporaryProject temporaryProject)
        {
            var project = MapProjectWithoutAssignments(temporaryProject);
            // Replaces the empty Assignments array set by the base mapping.
            project.Assignments = assignmentMapper.MapAssignments(temporaryProject).ToArray();
            return project;
        }

        public ProjectInfo MapToProjectInfo(IProject project)
        {
            return new ProjectInfo(project.CynevexId, project.Id, project.Title, MapStatus(project.Status));
        }

        private static Project MapProjectWithoutAssignments(ITemporaryProject temporaryProject)
        {
            // A failed temporary project keeps its error text and exception info and gets status
            // error; any other temporary status becomes underCreation.
            var project = temporaryProject.Status == TemporaryProjectStatus.Failed
                ? new FailedProject
                {
                    ErrorMessage = temporaryProject.ErrorMessage,
                    ExceptionInfo = temporaryProject.ExceptionInfo,
                    Status = "error"
                }
                : new Project
                {
                    Status = "underCreation"
                };

            project.CorrelationId = temporaryProject.Id;
            project.Name = temporaryProject.Metadata.Title;
            project.WordCount = temporaryProject.WordsNumber;
            project.CreationDate = temporaryProject.Created.ToIso8601String();
            project.Author = MapAuthor(temporaryProject.Metadata.Owner);
            project.Assignments = new Assignment[0];
            // Takes the source language from the first item, so a temporary project with no items
            // throws InvalidOperationException.
            project.SourceLanguage = temporaryProject.Items.First().Language.CmsLanguage.Name;
            project.InvoicingAccountId = temporaryProject.Metadata.AccountId;
            project.TerminologyId = temporaryProject.Metadata.TerminologyId;
            project.ServiceId = temporaryProject.Metadata.ServiceId;
            project.WorkAreaId = temporaryProject.Metadata.WorkAreaId;

            return project;
        }

        private static string MapAuthor(User author)
        {
            // A missing or whitespace-only full name falls back to the login.
            return string.IsNullOrWhiteSpace(author.FullName) ? author.Login : author.FullName;
        }

        public CynevexProject MapProject(IProject project)
        {
            var cynevexProject = MapProjectWithoutAssignments(project);
            cynevexProject.Assignments = assignmentMapper.MapAssignments(project.Assignments).ToArray();
            return cynevexProject;
        }

        private static CynevexProject MapProjectWithoutAssignments(IProject project)
        {
            // Success never fails, and InProgress fails only when HasError is set; every other
            // status counts as failed, e.g. Cancelled gives a FailedCynevexProject carrying the
            // project's error message.
            var isFailedProject = project.Status != ProjectStatus.Success &&
                                  (project.Status != ProjectStatus.InProgress || project.HasError);

            CynevexProject cynevexProject;
            if (isFailedProject)
            {
                cynevexProject = new FailedCynevexProject
                {
                    ErrorMessage = project.ErrorMessage
                };
            }
            else
            {
                cynevexProject = new CynevexProject();
            }

            cynevexProject.Status = MapStatus(project.Status);
            cynevexProject.Author = MapAuthor(project.Owner);
            cynevexProject.CynevexId = project.CynevexId;
            cynevexProject.CynevexUrl = project.Url.OriginalString;
            cynevexProject.CorrelationId = project.Id;
            cynevexProject.CreationDate = project.Created.ToIso8601String();
            cynevexProject.Name = project.Title;
            cynevexProject.WordCount = project.WordsNumber;
            cynevexProject.Assignments = new Assignment[0];
            // An IProject without assignments throws InvalidOperationException here.
            cynevexProject.SourceLanguage = project.Assignments.First().SourceLanguageMapping.CmsLanguage.Name;
            cynevexProject.InvoicingAccountId = project.AccountId;
            cynevexProject.TerminologyId = project.TerminologyId;
            cynevexProject.ServiceId = project.ServiceId;
            cynevexProject.WorkAreaId = project.WorkAreaId;

            return cynevexProject;
        }

        private static string MapStatus(ProjectStatus status)
        {
            switch (status)
            {
                case ProjectStatus.InProgress: return "inProgress";
                case ProjectStatus.Success: return "success";
                case ProjectStatus.Cancelled: return "cancelled";
                case ProjectStatus.Error: return "error";
                // Any status outside these four throws, which also makes MapToProjectInfo and both
                // IProject mappings throw.
                default: throw new ArgumentOutOfRangeException(nameof(status));
            }
        }

        public IReadOnlyCollection<Project> MapCompletedProjects(IEnumerable<IProject> projects)
        {
            var completedProjects =
                projects
                    .Where(p => p.Status != ProjectStatus.InProgress)
                    .Select(MapProjectWithoutAssignments);
            return Sorted(completedProjects);
        }

        private static IReadOnlyCollection<Project> Sorted(IEnumerable<Project> cynevexProjects)
        {
            // CreationDate is the ISO 8601 string, so the descending order comes from string
            // comparison of those texts, and ties fall back to name ascending. The result is
            // materialised into a list.
            return cynevexProjects
                .OrderByDescending(p => p.CreationDate)
                .ThenBy(p => p.Name)
                .ToList();
        }
    }
}
