/*
 * Loads one version of an EPiServer content item through the injected content repository and turns
 * it into a connector Item.
 */
using System;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.EpiServer.Repository
{
    public class EpiItemRepository : IItemRepository
    {
        private readonly IContentRepository contentRepository;

        public EpiItemRepository(IContentRepository contentRepository)
        {
            this.contentRepository = contentRepository;
        }

        public IItem GetItem(Id id, ILanguageMapping languageMapping, int version)
        {
            // The version carried in the id is dropped and replaced by the requested one, so id
            // 12_5 with version 7 loads 12_7, while the returned Item's id stays versionless.
            var contentRef = EPiServer.Core.ContentReference.Parse(id.ToString()).ToReferenceWithoutVersion();
            var contentRefWithVersion = new EPiServer.Core.ContentReference(contentRef.ID, version);
            var content = contentRepository.GetContent(contentRefWithVersion);

            if (content == null)
            {
                return null;
            }

            // Content that does not implement IChangeTrackable gets default DateTimeOffset values
            // for its created and changed times.
            var trackable = content as EPiServer.Core.IChangeTrackable;

            return new Item(
                new ContentReferenceId(contentRef),
                content.Name,
                version,
                new ContentReferenceId(content.ParentLink),
                new IntId(content.ContentTypeID),
                languageMapping,
                trackable?.Created ?? default(DateTimeOffset),
                trackable?.Changed ?? default(DateTimeOffset));
        }
    }
}
