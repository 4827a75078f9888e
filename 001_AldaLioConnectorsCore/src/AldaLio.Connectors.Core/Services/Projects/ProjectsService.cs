/*
 * Answers project queries by reading from the project repository and shaping the results through
 * the project mapper. Single-project lookups try the persisted project first and then the
 * temporary one, and return not-found when neither exists. List queries combine or filter
 * repository results before mapping. Every public method logs any exception with its own message
 * and rethrows it with a bare throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services.Response;

namespace AldaLio.Connectors.Core.Services.Projects
{
    public class ProjectsService
    {
        private readonly IProjectRepository projectRepository;
        private readonly IProjectMapper projectMapper;

        public ProjectsService(IProjectRepository projectRepository,
            IProjectMapper projectMapper)
        {
            this.projectRepository = projectRepository;
            this.projectMapper = projectMapper;
        }

        public IResponse GetProjectsInProgress()
        {
            try
            {
                var temporaryProjects = projectRepository.GetAllTemporaryProjects();
                var projects = projectRepository.GetProjectsInProgress();
                // The mapper filters the repository result to InProgress again and places
                // temporary projects alongside it before sorting.
                var inProgressProjects = projectMapper.MapProjectsInProgress(temporaryProjects, projects);
                return new OkResponse(new ProjectsGetResponse(inProgressProjects));
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting in-progress projects.", ex);
                throw;
            }
        }
        public IResponse GetAllProjects(string sourceLanguage)
        {
            try
            {
                var inProgressprojects = projectRepository.GetProjectsInProgress();
                var completedProjects = projectRepository.GetCompletedProjects();
                var allProjects = inProgressprojects.Concat(completedProjects);
                // A null or empty language means no filter; otherwise the match is an exact,
                // case-sensitive comparison with SourceLanguage.Name.
                if (!string.IsNullOrEmpty(sourceLanguage))
                {
                    allProjects = allProjects.Where(p => p.SourceLanguage.Name == sourceLanguage);
                }
                var cynevexProjectsInfo = allProjects.Select(projectMapper.MapToProjectInfo);
                // The query is deferred, so the repository sequences are enumerated and mapped
                // here, inside the try block.
                return new OkResponse(new ProjectInfoResponse(cynevexProjectsInfo.ToList()));
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting projects.", ex);
                throw;
            }
        }

        public IResponse GetAssignments(Guid projectId)
        {
            try
            {
                // A persisted project takes precedence when a project and a temporary project
                // share the id.
                var project = projectRepository.FindProject(projectId);
                if (project != null)
                {
                    return AssignmentsResponse(projectMapper.MapProject(project));
                }
                var cynevexTemporaryProject = projectRepository.FindTemporaryProject(projectId);
                if (cynevexTemporaryProject != null)
                {
                    // This overload builds assignments from the temporary project itself.
                    return AssignmentsResponse(projectMapper.MapProject(cynevexTemporaryProject));
                }
                return new NotFoundResponse();
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting assignments.", ex);
                throw;
            }
        }

        public IResponse GetProjectDetails(Guid projectId)
        {
            try
            {
                var project = projectRepository.FindProject(projectId);
                if (project != null)
                {
                    // Resolves to the private IProject overload below, not to this public method,
                    // because the argument type differs.
                    return new OkResponse(GetProjectDetails(project));
                }
                var cynevexTemporaryProject = projectRepository.FindTemporaryProject(projectId);
                if (cynevexTemporaryProject != null)
                {
                    return new OkResponse(GetProjectDetails(cynevexTemporaryProject));
                }
                return new NotFoundResponse();
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting project details.", ex);
                throw;
            }
        }

        public IResponse GetCompletedProjects()
        {
            try
            {
                var projects = projectRepository.GetCompletedProjects();
                // Mapping keeps every non-InProgress project and sorts by date string descending,
                // then by name.
                return new OkResponse(new ProjectsGetResponse(projectMapper.MapCompletedProjects(projects)));
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting completed projects.", ex);
                throw;
            }
        }

        /// <summary>
        /// Only the assignments of the mapped project go into the response body.
        /// </summary>
        private static IResponse AssignmentsResponse(Project project)
        {
            return new OkResponse(new AssignmentsResponse(project.Assignments));
        }

        private static ProjectDetails GetProjectDetails(IProject project)
        {
            // There is one entry per assignment, so two assignments with the same target language
            // give a duplicate name.
            var targetLanguages = project.Assignments
                .Select(a => a.TargetLanguageMapping.CmsLanguage.Name)
                .ToArray();

            return new ProjectDetails(project.WorkAreaId, project.ServiceId,
                project.TerminologyId, project.AccountId, project.Briefing, targetLanguages);
        }

        private static ProjectDetails GetProjectDetails(ITemporaryProject project)
        {
            // For temporary projects, the target languages come from the metadata list instead of
            // from assignments.
            var targetLanguages = project.Metadata.TargetLanguages
                .Select(a => a.CmsLanguage.Name)
                .ToArray();

            return new ProjectDetails(project.Metadata.WorkAreaId,project.Metadata.ServiceId,
                project.Metadata.TerminologyId,project.Metadata.AccountId,project.Metadata.Briefing,targetLanguages);
        }
    }

    /// <summary>
    /// Response body for the in-progress and completed project lists.
    /// </summary>
    public class ProjectsGetResponse
    {
        public IReadOnlyCollection<Project> Projects { get; }

        public ProjectsGetResponse(IEnumerable<Project> projects)
        {
            // ToArray copies the sequence, so a deferred query is enumerated once, at
            // construction.
            Projects = projects.ToArray();
        }
    }
}
