/*
 * Project mapper that ignores almost all of its input and returns fixed, named sample projects,
 * one of each response subtype. PureDiControllerResolver uses it in place of the real mapper chain
 * when IsProjectMockDataEnabled is set.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Services.Projects;
using Project = AldaLio.Connectors.Core.Services.Projects.Project;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public class MockProjectMapper : IProjectMapper
    {
        /// <summary>
        /// Returns four entries whatever the input: a plain project, a FailedProject, a
        /// FailedCynevexProject and a plain project with a very long name.
        /// </summary>
        public IReadOnlyCollection<Project> MapProjectsInProgress(IEnumerable<ITemporaryProject> temporaryProjects, IEnumerable<IProject> projects)
        {
            return new[] {new Project {Name = "project in progress"}, new FailedProject {Name = "'creation failed' project in progress"}, new FailedCynevexProject {Name = "'no connection' project in progress"}, new Project{Name = "project in progress with a very very very very very very very very very very very very very very very very very very very very very very very very very very very very long name"}};
        }

        public IReadOnlyCollection<Project> MapCompletedProjects(IEnumerable<IProject> projects)
        {
            return new[]
                   {
                       new FailedProject {Name = "this project should never appear here because it never made it to API2G"}, 
                       new Project {Name = "completed project"}, 
                       new FailedCynevexProject {Name = "failed project"}
                   };
        }

        public CynevexProject MapProject(IProject project)
        {
            return new CynevexProject {Name = "mapped project"};
        }

        public Project MapProject(ITemporaryProject project)
        {
            return new Project {Name = "mapped project"};
        }

        /// <summary>
        /// This is the only method that reads its input, taking just the project's Id and filling
        /// the rest with fixed values.
        /// </summary>
        public ProjectInfo MapToProjectInfo(IProject project)
        {
            return new ProjectInfo(0, project.Id, "mapped project", "inProgress");
        }
    }
}
