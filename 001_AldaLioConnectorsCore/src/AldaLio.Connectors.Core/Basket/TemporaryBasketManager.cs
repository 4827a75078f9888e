/*
 * Keeps at most one temporary basket per user login in a static dictionary shared by all callers.
 * CreateTemporaryBasket checks its arguments and checks that the first item's CMS language has a
 * mapping in the connector settings. It then builds the basket and replaces any earlier one for
 * the same login. GetTemporaryBasket returns the stored basket for the current user, or null.
 * Every dictionary access happens inside a lock on the dictionary, because Dictionary is not
 * thread-safe.
 */
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Settings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.Core.Basket
{
    public static class TemporaryBasketManager
    {
        private static readonly Dictionary<string, ITemporaryBasket> Baskets = new Dictionary<string, ITemporaryBasket>();

        public static ITemporaryBasket GetTemporaryBasket(IUserManager userManager)
        {
            var user = userManager.GetCurrentUser();

            lock (Baskets)
            {
                // Returns null when the current login has no basket.
                return !Baskets.ContainsKey(user.Login) ? null : Baskets.FirstOrDefault(x => x.Key == user.Login).Value;
            }
        }

        public static ITemporaryBasket CreateTemporaryBasket(
            IBasket basket,
            List<IItem> items,
            IConnectorSettingsRepository connectorSettingsRepository,
            IUserManager userManager,
            IValidator validator)
        {
            if (basket == null)
            {
                throw new ArgumentNullException(nameof(basket));
            }

            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // An empty list is rejected here because EnsureBasketLanguageIsMapped reads
            // items.First(), which would otherwise throw InvalidOperationException.
            if (items.Count == 0)
            {
                throw new ArgumentException("At least one item must be added to the temporary basket.");
            }

            if (connectorSettingsRepository == null)
            {
                throw new ArgumentNullException(nameof(connectorSettingsRepository));
            }

            // Runs before the basket is built or stored, so an unmapped language throws and leaves
            // any existing basket for this user in place.
            EnsureBasketLanguageIsMapped(items, connectorSettingsRepository);

            var user = userManager.GetCurrentUser();

            var temporaryBasket = TemporaryBasket.Create(basket, items, validator);

            lock (Baskets)
            {
                // Remove followed by Add replaces the user's previous basket; Add alone would
                // throw on a duplicate key.
                if (Baskets.ContainsKey(user.Login))
                {
                    Baskets.Remove(user.Login);
                }

                Baskets.Add(user.Login, temporaryBasket);
            }

            return temporaryBasket;
        }

        private static void EnsureBasketLanguageIsMapped(IEnumerable<IItem> items, IConnectorSettingsRepository connectorSettingsRepository)
        {
            var mappings = connectorSettingsRepository.GetConnectorSettings().LanguageMappings;
            // Only the first item's language is checked, on the assumption that it stands for the
            // whole basket.
            var basketCulture = items.First().Language.CmsLanguage;

            // Compares each mapping's CmsLanguage with Equals; if none matches,
            // CultureMappingNotFoundException is thrown with the basket culture.
            if (!mappings.Any(m => m.CmsLanguage.Equals(basketCulture)))
            {
                throw new CultureMappingNotFoundException(basketCulture);
            }
        }
    }
}
