/*
 * Persists two kinds of project. Temporary projects can be saved, listed, found and removed by
 * Guid, while full projects are saved, found by Guid, and listed as either in progress or
 * completed.
 */
using System;
using System.Collections.Generic;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Core.Repository
{
    public interface IProjectRepository
    {
        void SaveTemporaryProject(ITemporaryProject temporaryProject);
        List<ITemporaryProject> GetAllTemporaryProjects();
        void RemoveTemporaryProject(Guid projectId);
        void SaveProject(IProject project);
        IReadOnlyCollection<IProject> GetProjectsInProgress();
        IReadOnlyCollection<IProject> GetCompletedProjects();
        IProject FindProject(Guid projectId);
        ITemporaryProject FindTemporaryProject(Guid projectId);
    }
}
