/*
 * Collects a content item and, recursively, every item reachable through the related-item ids of
 * its fields, in one language. The recursion shares a visited set of content reference ids so that
 * each reference is expanded once and reference cycles end. Deleted content, media and missing
 * content are skipped, along with everything reachable only through them. An item is added to the
 * result only if it has a version in the requested language, but its references are still
 * followed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Repository;

namespace AldaLio.Connectors.EpiServer.Strategies.Transaction
{
    public class WithRelatedItems : IItemsLookupStrategy
    {
        private readonly IFieldFactory fieldFactory;
        private readonly IConnectorSettings connectorSettings;

        protected IContentRepository ContentRepository { get; }

        public WithRelatedItems(
            IContentRepository contentRepository,
            IConnectorSettingsRepository settingsRepository,
            IFieldFactory fieldFactory)
        {
            this.fieldFactory = fieldFactory;
            ContentRepository = contentRepository;
            // Settings are read once at construction, so language mappings changed later are not
            // seen by this instance.
            connectorSettings = settingsRepository.GetConnectorSettings();
        }

        public List<IItem> GetItems(ContentReference reference, string language)
        {
            // The visited set is created fresh for each top-level lookup and shared by the whole
            // recursion.
            var visitedContentReferences = new HashSet<ContentReferenceId>();
            return FindItems(reference, visitedContentReferences, language);
        }

        private List<IItem> FindItems(
            ContentReference reference,
            ICollection<ContentReferenceId> visitedContentReferences,
            string language)
        {
            var items = new List<IItem>();
            var content = ContentRepository.GetContent(reference, language);
            // Returning here also stops the traversal, so nothing referenced only from such
            // content is reached.
            if (content == null || content.IsDeleted || content is MediaData)
            {
                return items;
            }

            // The visited key comes from the requested reference, not from the loaded content's
            // link.
            var currentContentReferenceId = new ContentReferenceId(reference);

            var languageMapping = connectorSettings.LanguageMappings.GetByCmsLanguageName(language);
            var changeTrackable = content as IChangeTrackable;
            var currentItem = new Item(
                new ContentReferenceId(content.ContentLink),
                content.Name,
                content.ContentLink.WorkID,
                new ContentReferenceId(content.ParentLink),
                new IntId(content.ContentTypeID),
                languageMapping,
                changeTrackable?.Created ?? default(DateTimeOffset),
                changeTrackable?.Changed ?? default(DateTimeOffset));

            // Content without a version in the language is not added, yet its fields are still
            // followed below.
            if (!visitedContentReferences.Contains(currentContentReferenceId) &&
                ContentRepository.HasVersionInLanguage(language, reference))
            {
                items.Add(currentItem);
            }

            // Marking the item as visited before following its fields stops cycles: if A
            // references B and B references A, the walk from B finds A already visited.
            visitedContentReferences.Add(currentContentReferenceId);
            var fields = fieldFactory.CreateFields(currentItem);

            items.AddRange(GetItemsReferencedBy(fields, visitedContentReferences, language));

            return items;
        }

        private IEnumerable<IItem> GetItemsReferencedBy(
            IEnumerable<IField> fields,
            ICollection<ContentReferenceId> contentReferences,
            string language)
        {
            var items = new List<IItem>();
            foreach (var content in fields.SelectMany(ContentReferences))
            {
                var contentReferenceId = new ContentReferenceId(content);
                // This check, together with the one inside FindItems, keeps each reference from
                // being expanded twice through different fields.
                if (!contentReferences.Contains(contentReferenceId))
                {
                    items.AddRange(FindItems(content, contentReferences, language));
                }
            }

            return items;
        }

        private static IEnumerable<ContentReference> ContentReferences(IField field)
        {
            // Every related id is assumed to be a ContentReferenceId, and any other Id type makes
            // the cast throw InvalidCastException.
            return field.RelatedItemIds.Select(id => ((ContentReferenceId) id).ContentReference);
        }
    }
}
