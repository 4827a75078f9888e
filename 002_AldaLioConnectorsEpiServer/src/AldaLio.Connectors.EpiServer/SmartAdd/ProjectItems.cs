/*
 * Rebuilds the item set of an existing project so that it can be recreated. It gets the project's
 * item ids and source language from an extractor, loads the latest content for each id in that
 * language, and maps each one to an Item using the connector's language mapping. The result
 * carries both the loaded items and the number of ids requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.Core.SmartAdd;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.EpiServer.Repository;

namespace AldaLio.Connectors.EpiServer.SmartAdd
{
    public class ProjectItems : EpiserverQuery<ProjectItemsQueryResult>
    {
        private readonly IContentRepository contentRepository;
        private readonly IConnectorSettingsRepository settingsRepository;
        private readonly IProjectReCreateDataExtractor projectReCreateDataExtractor;

        public ProjectItems(
            IProjectRepository projectRepository,
            IEqualityComparer<IItem> comparer,
            IContentRepository contentRepository,
            IConnectorSettingsRepository settingsRepository,
            IProjectReCreateDataExtractor projectReCreateDataExtractor)
                : base(projectRepository, comparer)
        {
            this.contentRepository = contentRepository;
            this.settingsRepository = settingsRepository;
            this.projectReCreateDataExtractor = projectReCreateDataExtractor;
        }

        public override string Key => "projectItems";

        public override ProjectItemsQueryResult GetItems(object criteria)
        {
            // The criteria must be a ProjectItemsQueryCriteria, or the cast throws
            // InvalidCastException.
            var legacyProjectItemsCriteria = (ProjectItemsQueryCriteria) criteria;

            var projectReCreateData = projectReCreateDataExtractor.GetForProjectId(legacyProjectItemsCriteria.ProjectId);

            var itemIds = projectReCreateData.ItemIds;
            var sourceLanguage = projectReCreateData.SourceLanguage;

            // The mapping is looked up once and shared by every built item.
            var languageMapping = GetLanguageMapping(sourceLanguage);
            // Ids whose latest content cannot be loaded are dropped, but the count stays the
            // number of requested ids, so with 5 ids and 1 missing the result holds 4 items and a
            // count of 5.
            return new ProjectItemsQueryResult(
                new HashSet<IItem>(
                    itemIds
                        .Select(id => contentRepository.GetLatestContent(id.ToContentReference(), sourceLanguage.Name))
                        .Where(content => content != null)
                        .ToList()
                        .Select(ToItem(languageMapping)), Comparer),
                itemIds.Count);
        }

        /// <summary>
        /// The mapping is found by the CMS culture's name, such as "en", in the connector settings
        /// that are read on each call.
        /// </summary>
        private ILanguageMapping GetLanguageMapping(System.Globalization.CultureInfo cmsLanguage)
        {
            return settingsRepository.GetConnectorSettings().LanguageMappings.GetByCmsLanguageName
                (cmsLanguage.Name);
        }

        /// <summary>
        /// Returns a converter that binds the language mapping and builds an Item from a content's
        /// link, name, WorkID, parent, content type and change-tracking dates.
        /// </summary>
        private static Func<IContent, Item> ToItem(ILanguageMapping languageMapping)
        {
            return content =>
            {
                // Content that does not implement IChangeTrackable gets default dates for both
                // Created and Changed.
                var changeTrackable = content as IChangeTrackable;
                return new Item(
                    new ContentReferenceId(content.ContentLink),
                    content.Name,
                    content.ContentLink.WorkID,
                    new ContentReferenceId(content.ParentLink),
                    new IntId(content.ContentTypeID),
                    languageMapping,
                    changeTrackable?.Created ?? default(DateTimeOffset),
                    changeTrackable?.Changed ?? default(DateTimeOffset));
            };
        }
    }
}
