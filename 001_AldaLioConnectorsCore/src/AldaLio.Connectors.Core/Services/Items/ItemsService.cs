/*
 * Lists the names of displayable fields for one item version in a given language pair. The two
 * language names become a LanguageMapping, and the repository loads the item with it. The field
 * factory's fields are then filtered and reduced to names before being wrapped in an OK response.
 */
using System;
using System.Globalization;
using System.Linq;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services.Response;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Services.Items
{
    public class ItemsService
    {
        private readonly IItemRepository itemRepository;
        private readonly IFieldFactory fieldFactory;

        public ItemsService(IItemRepository itemRepository, IFieldFactory fieldFactory)
        {
            this.itemRepository = itemRepository;
            this.fieldFactory = fieldFactory;
        }

        public IResponse GetItemFields(string itemId, string cmsLanguage, string lwLanguage, int version)
        {
            try
            {
                var languageMapping = CreateLanguageMapping(cmsLanguage, lwLanguage);
                var treeItem = itemRepository.GetItem(new StringId(itemId), languageMapping, version);
                return new OkResponse(new { Fields = GetFields(treeItem) });
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting item.", ex);
                throw;
            }
        }

        private string[] GetFields(IItem item)
        {
            // A missing item gives an empty field list, not a not-found response.
            if (item == null)
            {
                return new string[0];
            }
            return fieldFactory.CreateFields(item)
                .Where(ShouldBeDisplayed)
                .Select(f => f.Name)
                .ToArray();
        }

        private static LanguageMapping CreateLanguageMapping(string cmsLanguage, string lwLanguage)
        {
            // CultureInfo throws for a null or unrecognised culture name; GetItemFields logs that
            // exception and rethrows it.
            return new LanguageMapping(new CultureInfo(cmsLanguage), new CultureInfo(lwLanguage));
        }

        private static bool ShouldBeDisplayed(IField field)
        {
            // Unsupported and non-translatable fields are left out of the list.
            return !(field is UnsupportedField) && !(field is NonTranslatableField);
        }
    }
}
