/*
 * Monitors one project. Run skips projects already in Success status and projects whose job is
 * already registered. Otherwise it registers itself, starts an assignment monitoring job for each
 * in-progress assignment, and waits for all of them together. As each assignment job returns, the
 * project is reloaded, updated with that assignment, saved and handed to the post-import actions.
 * A semaphore keeps these updates one at a time. The registry entry is removed in every case.
 */
namespace AldaLio.Connectors.Core.Project
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Exceptions;
    using Repository;

    public class ProjectMonitoringJob : IProjectMonitoringJob
    {
        private readonly IProject project;
        private readonly IProjectMonitoringJobRegistry jobRegistry;
        private readonly IAssignmentMonitoringJobFactory jobFactory;
        private readonly IProjectRepository projectRepository;
        private readonly Translation.Client.Project platformProject;
        private readonly IReadOnlyCollection<IPostImportAction> postImportActions;

        public ProjectMonitoringJob(
            IProject project,
            IProjectMonitoringJobRegistry jobRegistry,
            IAssignmentMonitoringJobFactory jobFactory,
            IProjectRepository projectRepository,
            Translation.Client.Project platformProject,
            IReadOnlyCollection<IPostImportAction> postImportActions)
        {
            this.project = project;
            this.jobRegistry = jobRegistry;
            this.jobFactory = jobFactory;
            this.projectRepository = projectRepository;
            this.platformProject = platformProject;
            this.postImportActions = postImportActions;
        }

        public async void Run()
        {
            // The registry check prevents a second job for the same project while one is still
            // running.
            if (project.Status == ProjectStatus.Success || jobRegistry.IsJobRunning(project))
            {
                return;
            }

            jobRegistry.Register(project);

            try
            {
                var assignments = project.Assignments.Where(a => a.Status == AssignmentStatus.InProgress);

                // The semaphore has a single permit, so at most one UpdateProject runs at a time.
                // It is disposed only after WhenAll completes, because every task uses it until
                // then.
                using (var saveLock = new SemaphoreSlim(1, 1))
                {
                    // If several tasks fail, awaiting WhenAll rethrows only the first exception
                    // into the handlers below.
                    await Task.WhenAll(ImportAssignmentsWhenCompleted(assignments, saveLock));
                }
            }
            catch (RecoverableConnectorException e)
            {
                ConnectorContext.Log.Warning($"A recoverable error occurred while monitoring project \"{project.Title}\" ({project.Id}, {project.CynevexId}). The action will be retried.", e);
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error($"An error occurred while monitoring project \"{project.Title}\" ({project.Id}, {project.CynevexId}).", e);

                // Unlike the recoverable case, this marks the whole project failed and saves it.
                project.Fail(e);
                projectRepository.SaveProject(project);
            }
            finally
            {
                // Removing the entry in finally lets a later Run pick the project up again,
                // whatever happened above.
                jobRegistry.Remove(project);
            }
        }

        private IReadOnlyCollection<Task> ImportAssignmentsWhenCompleted(IEnumerable<IAssignment> assignments, SemaphoreSlim saveLock)
        {
            // Each call to ImportAssignmentWhenCompleted starts its task immediately. ToList
            // enumerates the query exactly once, so no assignment gets two monitoring tasks.
            return assignments.Select(a => ImportAssignmentWhenCompleted(a, saveLock)).ToList();
        }

        private async Task ImportAssignmentWhenCompleted(IAssignment assignment, SemaphoreSlim projectLock)
        {
            await jobFactory.Create(project, platformProject, assignment).Run();
            // This runs whenever the assignment job returns, whether the assignment was imported,
            // cancelled, failed or left unchanged after a recoverable error.
            await UpdateProject(project.Id, assignment, projectLock);
        }

        private async Task UpdateProject(Guid projectId, IAssignment assignment, SemaphoreSlim projectLock)
        {
            await projectLock.WaitAsync();
            try
            {
                // The project is reloaded under the lock, so each save builds on the latest stored
                // state, including updates from sibling assignments. The project field is not
                // modified here. When the project can no longer be found, the update and
                // post-import actions are skipped.
                var updatedProject = projectRepository.FindProject(projectId);

                if (updatedProject == null)
                {
                    return;
                }

                updatedProject.Update(assignment);
                projectRepository.SaveProject(updatedProject);

                // Post-import actions also run while the lock is held, so they never overlap with
                // another assignment's save.
                RunPostImportActions(assignment, updatedProject);
            }
            finally
            {
                projectLock.Release();
            }
        }

        private void RunPostImportActions(IAssignment assignment, IProject updatedProject)
        {
            // Each action is isolated: one that throws is logged, and the rest still run. The
            // project has already been saved at this point.
            foreach (var action in postImportActions)
            {
                try
                {
                    action.RunPostImport(updatedProject, assignment);
                }
                catch (Exception exception)
                {
                    ConnectorContext.Log.Error($"An error occurred while running post-import action {action.GetType()} for project \"{project.Title}\" ({project.Id}, {project.CynevexId}), assignment {assignment.TargetLanguageMapping.CmsLanguage}.", exception);
                }
            }
        }
    }
}
