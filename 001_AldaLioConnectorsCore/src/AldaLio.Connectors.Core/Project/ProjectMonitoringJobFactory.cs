/*
 * Builds a ProjectMonitoringJob for a stored project after fetching its platform counterpart. On
 * failure it returns null instead of throwing. A recoverable error is only logged. Any other error
 * is logged and also marks the project failed and saves it. Callers must handle a null result.
 */
namespace AldaLio.Connectors.Core.Project
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Api;
    using Exceptions;
    using Repository;
    using Translation.Client;

    public class ProjectMonitoringJobFactory : IProjectMonitoringJobFactory
    {
        private readonly IProjectMonitoringJobRegistry jobRegistry;
        private readonly IApiManager platform;
        private readonly IAssignmentMonitoringJobFactory jobFactory;
        private readonly IProjectRepository projectRepository;
        private readonly IReadOnlyCollection<IPostImportAction> postImportActions;

        public ProjectMonitoringJobFactory(IProjectMonitoringJobRegistry jobRegistry, IApiManager platform, IAssignmentMonitoringJobFactory jobFactory, IProjectRepository projectRepository, IReadOnlyCollection<IPostImportAction> postImportActions)
        {
            this.jobRegistry = jobRegistry;
            this.platform = platform;
            this.jobFactory = jobFactory;
            this.projectRepository = projectRepository;
            this.postImportActions = postImportActions;
        }

        public async Task<IProjectMonitoringJob> Create(IProject project)
        {
            try
            {
                // Traced for a null project: reading project.Id throws NullReferenceException,
                // which reaches the general handler. LogError prints empty parts, Fail and the
                // save are skipped, and null is returned.
                var apiProject = await platform.FindProject(project.Id);

                return new ProjectMonitoringJob(project, jobRegistry, jobFactory, projectRepository, apiProject, postImportActions);
            }
            catch (RecoverableConnectorException e)
            {
                LogError(project, e);
                return null;
            }
            catch (Exception e)
            {
                LogError(project, e);

                project?.Fail(e);
                if (project != null)
                {
                    projectRepository.SaveProject(project);
                }

                return null;
            }
        }

        private static void LogError(IProject project, Exception e)
        {
            // The null-conditional reads keep this log call from throwing when project is null.
            ConnectorContext.Log.Error($"Failed to start monitoring of project \"{project?.Title}\" ({project?.Id}, {project?.CynevexId}).", e);
        }
    }
}
