/*
 * Starts platform creation for every stored temporary project not flagged with an error. Projects
 * are handled one after another, and each receives the repositories, platform, assignment factory
 * and ordering strategy it needs to create itself.
 */
namespace AldaLio.Connectors.Core.Project
{
    using System.Linq;
    using System.Threading.Tasks;
    using Api;
    using Repository;

    public class PendingProjectCreator
    {
        private readonly IProjectRepository projectRepository;
        private readonly IProjectFieldsRepository projectFieldsRepository;
        private readonly IApiManager platform;
        private readonly IAssignmentFactory assignmentFactory;
        private readonly IDocumentOrderingStrategy documentOrderingStrategy;

        public PendingProjectCreator(IProjectRepository projectRepository, IProjectFieldsRepository projectFieldsRepository, IApiManager platform, IAssignmentFactory assignmentFactory, IDocumentOrderingStrategy documentOrderingStrategy)
        {
            this.projectRepository = projectRepository;
            this.projectFieldsRepository = projectFieldsRepository;
            this.platform = platform;
            this.assignmentFactory = assignmentFactory;
            this.documentOrderingStrategy = documentOrderingStrategy;
        }

        public async Task CreatePendingProjects()
        {
            // The project list is read once, before any creation starts.
            var projects = projectRepository.GetAllTemporaryProjects();

            // Each creation is awaited before the next one begins, so a slow project delays the
            // rest. An exception from StartProjectCreationAsync is not caught here, so the
            // remaining projects are not started.
            foreach (var project in projects.Where(project => !project.HasError))
            {
                await project.StartProjectCreationAsync(projectRepository, projectFieldsRepository, platform, assignmentFactory, documentOrderingStrategy);
            }
        }
    }
}
