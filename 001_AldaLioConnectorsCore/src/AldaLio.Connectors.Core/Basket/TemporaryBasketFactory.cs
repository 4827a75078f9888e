/*
 * Builds a temporary basket from a set of CMS items. It first checks that the basket language has
 * a mapping in the connector settings, then validates each item. Every item becomes a selected,
 * non-uploaded basket item carrying its validation result, so invalid items still enter the
 * basket.
 */
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Basket
{
    /// <summary>
    /// Implementation of a factory capable of creating temporary baskets.
    /// </summary>
    public class TemporaryBasketFactory : ITemporaryBasketFactory
    {
        private readonly IItemValidator itemValidator;
        private readonly IConnectorSettingsRepository connectorSettingsRepository;

        public TemporaryBasketFactory(IItemValidator itemValidator, IConnectorSettingsRepository connectorSettingsRepository)
        {
            this.itemValidator = itemValidator;
            this.connectorSettingsRepository = connectorSettingsRepository;
        }

        /// <summary>
        /// Creates a temporary basket.
        /// </summary>
        /// <param name="items">The items to put in the basket.</param>
        /// <returns>A new temporary basket</returns>
        public ITemporaryBasket Create(ISet<IItem> items)
        {
            // An empty set returns an empty basket without reading the settings, which also keeps
            // First() below from throwing.
            if (!items.Any())
                return new TemporaryBasket(new List<IBasketItem>());

            EnsureBasketLanguageIsMapped(items);

            return new TemporaryBasket(items.Select(ToBasketItem).ToList());
        }

        private void EnsureBasketLanguageIsMapped(IEnumerable<IItem> items)
        {
            var mapping = connectorSettingsRepository.GetConnectorSettings().LanguageMappings;
            // Only the first item's language is checked against the mappings.
            var basketCulture = items.First().Language.CmsLanguage;

            if (!mapping.Any(m => m.CmsLanguage.Equals(basketCulture)))
            {
                throw new CultureMappingNotFoundException(basketCulture);
            }
        }

        private IBasketItem ToBasketItem(IItem item)
        {
            var validationResult = itemValidator.Validate(item);
            // True marks the item as selected from the start.
            return new NonUploadedBasketItem(item, validationResult, true);
        }
    }
}
