/*
 * Declares mapping temporary projects and IProject records into Project, CynevexProject and
 * ProjectInfo results.
 */
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Services.Projects
{
    public interface IProjectMapper
    {
        /// <summary>
        /// In-progress mapping takes the temporary and IProject sequences together and returns one
        /// collection.
        /// </summary>
        IReadOnlyCollection<Project> MapProjectsInProgress(IEnumerable<ITemporaryProject> temporaryProjects, IEnumerable<IProject> projects);
        IReadOnlyCollection<Project> MapCompletedProjects(IEnumerable<IProject> projects);
        CynevexProject MapProject(IProject project);
        Project MapProject(ITemporaryProject project);
        ProjectInfo MapToProjectInfo(IProject project);
    }
}
