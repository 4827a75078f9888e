/*
 * Holds the services that all assignment monitoring jobs share. It combines them with a per-call
 * project, platform project and assignment to build a new AssignmentMonitoringJob.
 */
namespace AldaLio.Connectors.Core.Project
{
    using Api;
    using Repository;

    public class AssignmentMonitoringJobFactory : IAssignmentMonitoringJobFactory
    {
        private readonly IApiManager platform;
        private readonly IProjectFieldsRepository fieldsRepository;
        private readonly IItemImporter importer;

        public AssignmentMonitoringJobFactory(IApiManager platform, IProjectFieldsRepository fieldsRepository, IItemImporter importer)
        {
            this.platform = platform;
            this.fieldsRepository = fieldsRepository;
            this.importer = importer;
        }

        public IAssignmentMonitoringJob Create(IProject project, Translation.Client.Project platformProject, IAssignment assignment)
        {
            // Every call returns a fresh job. Jobs share only the injected services, not any
            // per-assignment state.
            return new AssignmentMonitoringJob(project, platformProject, assignment, platform, fieldsRepository, importer);
        }
    }
}
