/*
 * Declares writing delivered content into one translated item. The call uses its field
 * descriptions, the source and target language mappings, and the owning user.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Project
{
    public interface IItemImporter
    {
        void ImportItem(
            ITranslatedItem translatedItem,
            IEnumerable<ExportedFieldDescription> itemExportedFieldDescriptions,
            IEnumerable<UniqueFrame> deliveredContent,
            ILanguageMapping sourceLanguage,
            ILanguageMapping targetLanguage,
            User owner);
    }
}
