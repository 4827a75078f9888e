/*
 * Saves the fields of a project and finds them again by the project's Guid.
 */
using AldaLio.Connectors.Core.Project;
using System;

namespace AldaLio.Connectors.Core.Repository
{
    public interface IProjectFieldsRepository
    {
        void SaveProjectFields(ProjectFields projectFields);
        ProjectFields FindProjectFields(Guid projectId);
    }
}
