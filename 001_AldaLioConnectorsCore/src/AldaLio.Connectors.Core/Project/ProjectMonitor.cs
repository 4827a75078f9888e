/*
 * Starts monitoring jobs for the projects the repository reports as in progress. Initialize
 * empties the job registry and then calls Monitor, which walks those projects one at a time, asks
 * the factory for a job for each and runs it when one is returned.
 */
namespace AldaLio.Connectors.Core.Project
{
    using System;
    using System.Threading.Tasks;
    using Repository;

    public class ProjectMonitor : IProjectMonitor
    {
        private readonly IProjectMonitoringJobRegistry jobRegistry;
        private readonly IProjectRepository projectRepository;
        private readonly IProjectMonitoringJobFactory jobFactory;

        public ProjectMonitor(IProjectMonitoringJobRegistry jobRegistry, IProjectRepository projectRepository, IProjectMonitoringJobFactory jobFactory)
        {
            this.jobRegistry = jobRegistry;
            this.projectRepository = projectRepository;
            this.jobFactory = jobFactory;
        }

        public void Initialize()
        {
            jobRegistry.Clear();

            Monitor();
        }

        public async void Monitor()
        {
            try
            {
                var projects = projectRepository.GetProjectsInProgress();

                foreach (var project in projects)
                {
                    // The next project waits until this project's job has been created. An
                    // exception from any project ends the loop and is logged below.
                    await Monitor(project);
                }
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error("Failed to monitor projects in progress.", e);
            }
        }

        private async Task Monitor(IProject project)
        {
            var job = await jobFactory.Create(project);

            // A project for which the factory returns null is skipped.
            job?.Run();
        }
    }
}
