/*
 * Makes a link collection translatable. Export turns each link into two frames, title then text,
 * and records which frame ids belong to which link, keyed by the link's mapped-link string. Import
 * clones the source links into this property and walks the recorded descriptions. For each link it
 * finds the two delivered frames, writes their decoded text onto the link and drops them from the
 * remaining frames. Frames no link consumed are returned, and related ids are always empty.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using EPiServer.SpecializedProperties;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.EpiServer.Fields
{
    public class LinkItemCollectionField : IEpiserverField
    {
        private const string TextPropertyKey = "text";
        private const string TitlePropertyKey = "tooltip";
        
        private readonly PropertyLinkCollection property;

        public IReadOnlyCollection<Id> RelatedItemIds { get; } = Enumerable.Empty<Id>().ReadOnly();

        public bool IsExportable { get; } = true;

        public LinkItemCollectionField(PropertyLinkCollection property)
        {
            this.property = property;
        }

        public Id Id => new IntId(property.PropertyDefinitionID);

        public string Name => property.Name;

        /// <summary>
        /// A null collection reads as an empty one, giving a word count of 0 and a blank field.
        /// </summary>
        private LinkItemCollection Links => property.Links ?? new LinkItemCollection();

        public int WordCount => Links.Sum(l => WordCounter.CountWords(l.Text) + WordCounter.CountWords(l.Title));
        
        /// <summary>
        /// Also true for an empty collection, since All holds when there are no elements.
        /// </summary>
        public bool IsBlank => Links.All(l => l.IsBlank());

        public ExportedField Export(string parentName)
        {
            var linkDescriptions = new List<ExportedLinkDescription>();
            var frames = Links.SelectMany(l => ExportLink(l, parentName, linkDescriptions));
            // The description keeps this list by reference, and the list is still empty at this
            // point. It fills only when ToArray below enumerates the lazy SelectMany, so the
            // frames must be materialized before the description is read.
            var fieldDescription = new ExportedLinkItemCollectionFieldDescription(Id, linkDescriptions); 
            
            return new ExportedField(fieldDescription, frames.ToArray());
        }
        
        private IEnumerable<UniqueFrame> ExportLink(LinkItem link, string parentName, ICollection<ExportedLinkDescription> linkDescriptions)
        {
            // The HTML-encoded text only labels the comments of both frames; the frame contents
            // stay raw.
            var encodedName = new PlainText(link.Text).HtmlEncode();

            var titleFrame = this.PrepareFrame(link.Title, parentName, encodedName, TitlePropertyKey);
            var textFrame = this.PrepareFrame(link.Text, parentName, encodedName, TextPropertyKey);

            linkDescriptions.Add(new ExportedLinkDescription(link.ToMappedLink(), textFrame.Id, titleFrame.Id));

            return new[] {titleFrame, textFrame};
        }

        private UniqueFrame PrepareFrame(string content, string parentName, string linkName, string frameName)
            => new UniqueFrame(content ?? string.Empty, GetFrameComment(parentName, linkName, frameName));

        /// <summary>
        /// Example: parent "Home", field "Footer", link "About" and frame "tooltip" give: "Home"
        /// item, "Footer" field: "About" link's tooltip.
        /// </summary>
        private string GetFrameComment(string parentName, string linkName, string frameName) 
            => $"\"{parentName}\" item, \"{Name}\" field: \"{linkName}\" link's {frameName}";

        public IEnumerable<UniqueFrame> Import(IField sourceField, ExportedFieldDescription description, IEnumerable<UniqueFrame> deliveredFrames)
        {
            // HandleImport gets two paths. The first maps translated frames through a
            // link-collection description. The second copies the source value unchanged and
            // returns every frame.
            return this.HandleImport(description, () =>
            {
                var source = sourceField.SameTypeAs<LinkItemCollectionField>(this);

                if (!(description is ExportedLinkItemCollectionFieldDescription linkCollectionFrameIds))
                {
                    throw new ExportedFieldDescriptionTypeMismatchException(this, typeof(ExportedLinkItemCollectionFieldDescription), description);
                }

                return ImportTranslatedLinkItems(deliveredFrames, linkCollectionFrameIds, source);
            }, 
            () =>
            {
                var source = sourceField.SameTypeAs<LinkItemCollectionField>(this);
                source.property.CopyValueTo(property);
                return deliveredFrames;
            });
        }

        private IEnumerable<UniqueFrame> ImportTranslatedLinkItems(IEnumerable<UniqueFrame> deliveredFrames, ExportedLinkItemCollectionFieldDescription linkCollectionFrameIds, LinkItemCollectionField sourceLinkItemCollectionField)
        {
            var linkDescriptions = linkCollectionFrameIds.ExportedLinkDescriptions.ToList();

            // The translations below are written onto this writable copy of the source links,
            // which is reached again through property.Links.
            property.Links = sourceLinkItemCollectionField.Links.CreateWritableClone();

            // Each step receives the frames left by the previous step and returns them minus the
            // two it consumed. Example: two links and four frames leave none if both links import.
            return linkDescriptions
                .Aggregate(
                    deliveredFrames,
                    (currentFrames, linkDescription) => ImportTranslatedLink(currentFrames, linkDescription, property.Links));
        }

        private IEnumerable<UniqueFrame> ImportTranslatedLink(IEnumerable<UniqueFrame> deliveredFrames, ExportedLinkDescription linkDescription, LinkItemCollection existingLinks)
        {
            // Links match on their mapped-link string; SingleOrDefault throws if two links map to
            // the same string.
            var existingLink = existingLinks.SingleOrDefault(sl => sl.ToMappedLink() == linkDescription.MappedLink);
            if (existingLink == null)
            {
                ConnectorContext.Log.Warning($"Link {linkDescription.MappedLink} for field \"{Name}\" no longer exists. It will not be imported.");
                return deliveredFrames;
            }

            var titleFrame = FindFrame(deliveredFrames, linkDescription.TitleFrameId);
            var textFrame = FindFrame(deliveredFrames, linkDescription.TextFrameId);

            if (titleFrame == null || textFrame == null)
            {
                ConnectorContext.Log.Warning($"No suitable frames to import found for field \"{Name}\" for link \"{existingLink.Text}\".");
                return deliveredFrames;
            }

            // Empty text skips the whole link, title included, and its frames stay in the returned
            // set. An empty title is still written.
            if (string.IsNullOrEmpty(textFrame.Text))
            {
                ConnectorContext.Log.Warning($"Translation for field \"{Name}\" for the \"{linkDescription.MappedLink}\" link's \"text\" property is empty. The link will not be translated.");
                return deliveredFrames;
            }

            if (string.IsNullOrEmpty(titleFrame.Text))
            {
                ConnectorContext.Log.Warning($"Translation for field \"{Name}\" for the \"{linkDescription.MappedLink}\" link's \"title\" property is empty. The property will be imported as empty.");
            }

            existingLink.Title = PlainText.HtmlDecode(titleFrame.Text).Value;
            existingLink.Text = PlainText.HtmlDecode(textFrame.Text).Value;
            
            return deliveredFrames.Except(new []{titleFrame, textFrame});
        }

        /// <summary>
        /// Returns null when no frame has the id, and throws when more than one does.
        /// </summary>
        private static UniqueFrame FindFrame(IEnumerable<UniqueFrame> deliveredFrames, System.Guid frameId) => deliveredFrames.SingleOrDefault(df => df.Id == frameId);

        public bool IsRequired => property.IsRequired;
    }
}
