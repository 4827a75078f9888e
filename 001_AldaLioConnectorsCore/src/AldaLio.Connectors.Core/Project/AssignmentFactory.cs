/*
 * Base for turning a platform assignment into a local assignment. Subclasses implement CreateFrom
 * and can use the helpers. One helper builds the source language mapping. The other pairs the
 * platform's valid document ids with local project items.
 */
namespace AldaLio.Connectors.Core.Project
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Api;
    using Settings;

    public abstract class AssignmentFactory : IAssignmentFactory
    {
        public abstract IAssignment CreateFrom(Api.Assignment apiAssignment, ITemporaryProjectItem[] projectItems, ILanguageMapping targetLanguageMapping);

        protected static ILanguageMapping CreateSourceLanguageMapping(Api.Assignment apiAssignment, ITemporaryProjectItem[] projectItems)
        {
            // The source culture comes from the first project item alone, and an empty array makes
            // First throw.
            return new Settings.LanguageMapping(
                new CultureInfo(projectItems.First().Language.CmsLanguage.Name),
                apiAssignment.SourceLanguage);
        }

        protected static List<ITranslatedItem> CreateTranslatedItems(Api.Assignment apiAssignment, IEnumerable<ITemporaryProjectItem> projectItems)
        {
            // This is an inner join. Valid ids without a matching item, and items without a valid
            // id, are dropped. An id matching several items yields one entry per match.
            return apiAssignment.ValidDocumentIds.Join(projectItems,
                    vdi => vdi,
                    pi => pi.DocumentId,
                    ToTranslatedItem)
                .ToList();
        }

        protected static ITranslatedItem ToTranslatedItem(int documentId, ITemporaryProjectItem item)
        {
            return new TranslatedItem(documentId, item.Id, item.Version);
        }
    }
}
