/*
 * Looks up a project id first among regular projects and then among temporary ones. From whichever
 * is found, it derives a source culture and a list of item ids. An id found in neither throws
 * ArgumentException.
 */
namespace AldaLio.Connectors.Core.Project
{
    using System;
    using System.Linq;
    using Repository;

    public class ProjectReCreateDataExtractor : IProjectReCreateDataExtractor
    {
        private readonly IProjectRepository projectRepository;

        public ProjectReCreateDataExtractor(IProjectRepository projectRepository)
        {
            this.projectRepository = projectRepository;
        }

        public ProjectReCreateData GetForProjectId(Guid projectId)
        {
            var regularProject = projectRepository.FindProject(projectId);
            if (regularProject != null)
            {
                return GetFrom(regularProject);
            }

            var temporaryProject = projectRepository.FindTemporaryProject(projectId);
            if (temporaryProject != null)
            {
                return GetFrom(temporaryProject);
            }

            throw new ArgumentException($"Project {projectId} does not exist");
        }

        private static ProjectReCreateData GetFrom(ITemporaryProject temporaryProject)
        {
            // The culture comes from the first item alone, and a temporary project with no items
            // makes First throw.
            return new ProjectReCreateData(
                temporaryProject.Items.First().Language.CmsLanguage,
                temporaryProject.Items.Select(i => i.Id).ReadOnly());
        }

        private static ProjectReCreateData GetFrom(IProject project)
        {
            // Only the first assignment is read, for both its source language and its translated
            // item ids. Items of other assignments are not included, and a project without
            // assignments makes First throw.
            var assignment = project.Assignments.First();

            return new ProjectReCreateData(
                assignment.SourceLanguageMapping.CmsLanguage,
                assignment.TranslatedItems.Select(ti => ti.ItemId).ReadOnly());
        }
    }
}
