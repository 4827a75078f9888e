/*
 * JSON query endpoints over projects. Each web method delegates to the ProjectsService supplied at
 * construction and writes the service's result to the current response via WriteTo, returning
 * nothing itself. Three calls list projects that are in progress, completed, or all for a source
 * language; two take a project id and return its assignments or its details.
 */
using System;
using System.Web.Script.Services;
using System.Web.Services;

namespace AldaLio.Connectors.Core.Services.Projects
{
    [ScriptService]
    public class ProjectsWebService : SecureWebService
    {
        private readonly ProjectsService projectsService;

        public ProjectsWebService(ProjectsService projectsService)
        {
            this.projectsService = projectsService;
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetProjectsInProgress()
        {
            projectsService.GetProjectsInProgress().WriteTo(Context.Response);
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetCompletedProjects()
        {
            projectsService.GetCompletedProjects().WriteTo(Context.Response);
        }

        /// <summary>
        /// sourceLanguage is passed on as given, with no check or normalization here, so a null or
        /// empty value reaches the service unchanged.
        /// </summary>
        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetAllProjects(string sourceLanguage)
        {
            projectsService.GetAllProjects(sourceLanguage).WriteTo(Context.Response);
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetAssignments(Guid projectId)
        {
            projectsService.GetAssignments(projectId).WriteTo(Context.Response);
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetProjectDetails(Guid projectId)
        {
            projectsService.GetProjectDetails(projectId).WriteTo(Context.Response);
        }
    }
}
