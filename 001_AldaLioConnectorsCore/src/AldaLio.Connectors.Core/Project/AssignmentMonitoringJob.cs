/*
 * Waits for one platform assignment to finish and imports its documents, turning the outcome into
 * assignment state. A finished result is imported. A cancellation marks the assignment cancelled.
 * A recoverable error is only logged, which leaves the assignment's state unchanged. Any other
 * error, including one thrown by Import, marks the assignment failed. No exception escapes Run
 * from the try block.
 */
namespace AldaLio.Connectors.Core.Project
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Api;
    using Exceptions;
    using Repository;

    public class AssignmentMonitoringJob : IAssignmentMonitoringJob
    {
        private readonly IProject project;
        private readonly Translation.Client.Project platformProject;
        private readonly IAssignment assignment;
        private readonly IApiManager platform;
        private readonly IProjectFieldsRepository fieldsRepository;
        private readonly IItemImporter importer;

        public AssignmentMonitoringJob(IProject project, Translation.Client.Project platformProject, IAssignment assignment, IApiManager platform, IProjectFieldsRepository fieldsRepository, IItemImporter importer)
        {
            this.project = project;
            this.platformProject = platformProject;
            this.assignment = assignment;
            this.platform = platform;
            this.fieldsRepository = fieldsRepository;
            this.importer = importer;
        }

        public async Task Run()
        {
            try
            {
                // Single throws when the platform project holds no assignment, or several, with
                // this id. That exception reaches the general handler and fails the assignment.
                var apiAssignment = platformProject.Assignments.Single(a => a.Id == assignment.CynevexId);

                var documents = await platform.WaitForFinish(apiAssignment);

                ConnectorContext.Log.Info($"Received finished assignment \"{assignment.TargetLanguageMapping.CmsLanguage}\" for project \"{project.Title}\" ({project.Id}, {project.CynevexId}). Importing...");

                // The import starts only after WaitForFinish has returned the documents.
                assignment.Import(project, documents, fieldsRepository, importer);
            }
            catch (RecoverableConnectorException e)
            {
                // Recoverable errors only log here, so the assignment keeps its current status.
                // These specific handlers must precede the general one.
                ConnectorContext.Log.Warning($"A recoverable error occurred while monitoring assignment \"{assignment.TargetLanguageMapping.CmsLanguage}\" in project \"{project.Title}\" ({project.Id}, {project.CynevexId}). The action will be retried.", e);
            }
            catch (TranslationCancelledException)
            {
                ConnectorContext.Log.Info($"Assignment \"{assignment.TargetLanguageMapping.CmsLanguage}\" for project \"{project.Title}\" ({project.Id}, {project.CynevexId}) has been canceled.");
                // Cancellation is treated as a normal outcome: it is logged at info level rather
                // than as a warning.
                assignment.Cancel();
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Warning($"An error occurred while monitoring assignment \"{assignment.TargetLanguageMapping.CmsLanguage}\" in project \"{project.Title}\" ({project.Id}, {project.CynevexId}).", e);

                // The exception is passed to Fail so the assignment can keep the cause.
                assignment.Fail(e);
            }
        }
    }
}
