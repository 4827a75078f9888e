/*
 * Declares extracting the data needed to recreate a project, looked up by project id.
 */
using System;

namespace AldaLio.Connectors.Core.Project
{
    public interface IProjectReCreateDataExtractor
    {
        ProjectReCreateData GetForProjectId(Guid projectId);
    }
}
