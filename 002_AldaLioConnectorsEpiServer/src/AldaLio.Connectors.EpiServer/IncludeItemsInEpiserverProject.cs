/*
 * Runs after import and reimport to group the translated items into an Episerver project, so
 * editors can review the new language versions together. It reuses the project whose id is stored
 * on the assignment, or else creates one and records its id. It then removes existing project
 * entries for the same content, in any version, and adds one entry per item that points at the
 * imported version in the target language. Only EpiAssignment instances are accepted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.EpiServer.Repository;
using IProjectRepository = AldaLio.Connectors.Core.Repository.IProjectRepository;

namespace AldaLio.Connectors.EpiServer
{
    public class IncludeItemsInEpiserverProject : IPostImportAction, IPostReimportAction
    {
        private readonly ProjectRepository epiProjectRepository;
        private readonly IProjectRepository projectRepository;

        public IncludeItemsInEpiserverProject(ProjectRepository epiProjectRepository, IProjectRepository projectRepository)
        {
            this.epiProjectRepository = epiProjectRepository;
            this.projectRepository = projectRepository;
        }

        public void RunPostImport(IProject project, IAssignment assignment)
        {
            var epiAssignment = CreateEpiAssignment(assignment);
            var importedItems = GetImportedItems(assignment);

            CreateProjectFrom(epiAssignment, project, importedItems);
        }

        public void RunPostReimport(IProject project, IAssignment assignment, params ITranslatedItem[] importedItems)
        {
            var epiAssignment = CreateEpiAssignment(assignment);
            // Null entries and items whose status reports an error are dropped before grouping.
            var finishedItems = importedItems.Where(i => i != null && !i.Status.IsError);

            CreateProjectFrom(epiAssignment, project, finishedItems);
        }

        private static EpiAssignment CreateEpiAssignment(IAssignment assignment)
        {
            if (!(assignment is EpiAssignment epiAssignment))
            {
                // Any other assignment type is rejected, because only an EpiAssignment can hold
                // the Episerver project id.
                throw new ArgumentException($"An Episerver Project cannot be created from assignment with id {assignment.CynevexId}, because it is an instance of {assignment?.GetType()} class.");
            }

            return epiAssignment;
        }

        private void CreateProjectFrom(IEpiAssignment assignment, IProject project, IEnumerable<ITranslatedItem> importedItems)
        {
            var itemArray = importedItems.ToArray();
            // With nothing to add, no project is looked up or created, so the assignment keeps no
            // project id.
            if (!itemArray.Any())
                return;

            var epiProject = GetProject(assignment, project);
            ClearProjectItemsOf(epiProject, itemArray);
            CreateProjectItemsFrom(itemArray, assignment.TargetLanguageMapping.CmsLanguage, epiProject);
        }

        private EPiServer.DataAbstraction.Project GetProject(IEpiAssignment assignment, IProject project)
        {
            EPiServer.DataAbstraction.Project epiProject = null;
            if (assignment.EpiProjectId.HasValue)
            {
                epiProject = epiProjectRepository.Get(assignment.EpiProjectId.Value);
            }

            // If no id is stored, or Get returns no project, a new project is created instead.
            return epiProject ?? CreateNewProject(assignment, project);
        }

        private EPiServer.DataAbstraction.Project CreateNewProject(IEpiAssignment assignment, IProject project)
        {
            var epiProject = new EPiServer.DataAbstraction.Project
                {
                    Name = CreateProjectName(project.Title, assignment)
                };
            epiProjectRepository.Save(epiProject);

            // The new id is stored on the assignment and the connector project is saved, so later
            // imports of this assignment can find and reuse the same Episerver project.
            assignment.EpiProjectId = epiProject.ID;
            projectRepository.SaveProject(project);

            return epiProject;
        }

        private void ClearProjectItemsOf(EPiServer.DataAbstraction.Project epiProject, IEnumerable<ITranslatedItem> translatedItems)
        {
            // Existing entries are matched to the items by content reference with the version
            // ignored. For example, entries for versions 5 and 7 of page 12 both match an item for
            // page 12 and are deleted. Language is not part of the match, so entries for the same
            // content in other languages are removed as well.
            var projectItemIds = epiProjectRepository.ListItems(epiProject.ID).ToList()
                .Join(translatedItems,
                    projectItem => projectItem.ContentLink,
                    translatedItem => translatedItem.ItemId.ToContentReference(),
                    (projectItem, translatedItem) => projectItem.ID,
                    ContentReferenceComparer.IgnoreVersion).ToList();

            if (projectItemIds.Any())
            {
                epiProjectRepository.DeleteItems(projectItemIds);
            }
        }

        private static IEnumerable<ITranslatedItem> GetImportedItems(IAssignment assignment)
        {
            // Only items with status Imported or ReImported are grouped; items with any other
            // status are left out of the project.
            return assignment.TranslatedItems.Where(item => item.Status == TranslatedItemStatus.Imported || item.Status == TranslatedItemStatus.ReImported);
        }

        private void CreateProjectItemsFrom(IEnumerable<ITranslatedItem> translatedItems, CultureInfo targetLanguage, EPiServer.DataAbstraction.Project project)
        {
            var projectItems = translatedItems.Select(translatedItem => ToProjectItem(translatedItem, project.ID, targetLanguage)).ToList();

            epiProjectRepository.SaveItems(projectItems);
        }

        private static ProjectItem ToProjectItem(ITranslatedItem translatedItem, int projectId, CultureInfo targetLanguage)
        {
            return new ProjectItem
            {
                ContentLink = ToContentLink(translatedItem),
                ProjectID = projectId,
                Category = "content",
                Language = targetLanguage
            };
        }

        private static ContentReference ToContentLink(ITranslatedItem item)
        {
            var contentReference = item.ItemId.ToContentReference();
            // ImportedItemVersion is cast to int and set as the WorkID. This pins the entry to the
            // exact version the import produced rather than to whatever version is latest.
            contentReference.WorkID = (int) item.ImportedItemVersion;

            return contentReference;
        }

        private static string CreateProjectName(string projectTitle, IAssignment assignment)
        {
            // For example, the title "Spring campaign" with English to Swedish gives "Spring
            // campaign (English -> Swedish)", using the cultures' display names.
            return $"{projectTitle} ({assignment.SourceLanguageMapping.CmsLanguage.DisplayName} -> {assignment.TargetLanguageMapping.CmsLanguage.DisplayName})";
        }
    }
}
