/*
 * One JSON web method that asks ProjectRestartService to restart creation of the project with the
 * given id and writes the service's result to the current response instead of returning it.
 */
using System;
using System.Web.Script.Services;
using System.Web.Services;

namespace AldaLio.Connectors.Core.Services.Projects
{
    [ScriptService]
    public class ProjectRestartWebService : SecureWebService
    {
        private readonly ProjectRestartService projectRestartService;

        public ProjectRestartWebService(ProjectRestartService projectRestartService)
        {
            this.projectRestartService = projectRestartService;
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void RestartProjectCreation(Guid projectId)
        {
            projectRestartService.RestartProjectCreation(projectId).WriteTo(Context.Response);
        }
    }
}
