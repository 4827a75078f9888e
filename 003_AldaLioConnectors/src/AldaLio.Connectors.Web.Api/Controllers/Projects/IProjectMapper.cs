/*
 * Declares mapping projects into API models: an in-progress list that also takes temporary
 * projects, a completed list, and a single project mapped to CynevexProject.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public interface IProjectMapper
    {
        IReadOnlyCollection<Project> MapProjectsInProgress(
            IEnumerable<ITemporaryProject> temporaryProjects, 
            IEnumerable<IProject> projects);
        IReadOnlyCollection<Project> MapCompletedProjects(IEnumerable<IProject> projects);
        CynevexProject MapProject(IProject project);
    }
}
