/*
 * Exposes project creation as script-callable web methods. Each method takes the request as a raw
 * JSON string, deserializes it into the matching request type, and delegates to
 * ProjectCreationService. It adds no handling of its own, so deserialization or creation
 * exceptions propagate to the caller.
 */
using System.Web.Script.Services;
using System.Web.Services;

namespace AldaLio.Connectors.Core.Services.Projects
{
    [ScriptService]
    public class ProjectCreationWebService : SecureWebService
    {
        private readonly ProjectCreationService projectCreationService;

        public ProjectCreationWebService(ProjectCreationService projectCreationService)
        {
            this.projectCreationService = projectCreationService;
        }

        [WebMethod]
        [ScriptMethod]
        public void CreateProject(string request)
        {
            // A malformed JSON string fails here, before the service is reached.
            var creationRequest = request.JsonDeserialize<ProjectCreationRequest>();
            this.projectCreationService.CreateProject(creationRequest);
        }

        [WebMethod]
        [ScriptMethod]
        public void CreateDemoProject(string request)
        {
            var creationRequest = request.JsonDeserialize<DemoProjectCreationRequest>();
            this.projectCreationService.CreateDemoProject(creationRequest);
        }

        [WebMethod]
        [ScriptMethod]
        public void CreateRawMachineTranslationProject(string request)
        {
            var creationRequest = request.JsonDeserialize<RawMachineTranslationProjectCreationRequest>();
            this.projectCreationService.CreateRawMachineTranslationProject(creationRequest);
        }

        /// <summary>
        /// Deserializes the same request type as CreateProject and calls the same service method,
        /// so the two endpoints behave identically.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public void CreatePostEditedMachineTranslationProject(string request)
        {
            var creationRequest = request.JsonDeserialize<ProjectCreationRequest>();
            projectCreationService.CreateProject(creationRequest);
        }
    }
}
