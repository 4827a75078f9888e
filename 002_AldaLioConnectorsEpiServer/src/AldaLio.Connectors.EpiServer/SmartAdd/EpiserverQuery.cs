/*
 * Base class for smart-add queries against Episerver, holding the project repository and item
 * comparer that subclasses use. Its shared helper drops items that are already being translated
 * into a given language by any project in progress.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.SmartAdd;

namespace AldaLio.Connectors.EpiServer.SmartAdd
{
    public abstract class EpiserverQuery<T> : ISmartAddQuery<T>
    {
        public abstract string Key { get; }

        public abstract T GetItems(object criteria);

        protected IEqualityComparer<IItem> Comparer { get; }

        protected IProjectRepository ProjectRepository { get; }

        protected EpiserverQuery(IProjectRepository projectRepository, IEqualityComparer<IItem> comparer)
        {
            ProjectRepository = projectRepository;
            Comparer = comparer;
        }

        protected IReadOnlyCollection<IItem> ExcludeItemsBeingTranslated(IEnumerable<IItem> items, CultureInfo language)
        {
            var ongoingProjects = ProjectRepository.GetProjectsInProgress();

            // Collects the item ids of every translated item in each assignment, across projects
            // in progress, whose target CMS language equals the given culture.
            var idsOfItemsBeingTranslated = from ongoingProject in ongoingProjects
                                            from assignment in ongoingProject.Assignments
                                            where assignment.TargetLanguageMapping.CmsLanguage.Equals(language)
                                            from translatedItem in assignment.TranslatedItems
                                            select translatedItem.ItemId;

            // The id query is lazy, so each item's Contains check walks the projects again.
            return items.Where(i => IsNotBeingTranslated(i, idsOfItemsBeingTranslated)).ReadOnly();
        }

        private static bool IsNotBeingTranslated(IItem i, IEnumerable<Id> idsOfItemsBeingTranslated)
        {
            // Matching uses the Id type's equality, not the item comparer.
            return !idsOfItemsBeingTranslated.Contains(i.Id);
        }
    }
}
