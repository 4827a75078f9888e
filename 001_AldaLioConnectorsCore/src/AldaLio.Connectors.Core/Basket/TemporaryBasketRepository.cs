/*
 * Keeps one temporary basket per user login in a static dictionary, which every repository
 * instance shares and which lasts for the life of the process.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Basket
{
    /// <summary>
    /// Implementation of a basket repository for temporary baskets.
    /// </summary>
    public class TemporaryBasketRepository : ITemporaryBasketRepository
    {
        private readonly IUserManager userManager;
        private static readonly IDictionary<string, ITemporaryBasket> Baskets = new ConcurrentDictionary<string, ITemporaryBasket>();

        public TemporaryBasketRepository(IUserManager userManager)
        {
            this.userManager = userManager;
        }

        public ITemporaryBasket GetTemporaryBasket()
        {
            var currentUser = userManager.GetCurrentUser();
            // Returns null when the current user has no saved basket.
            if (!Baskets.ContainsKey(currentUser.Login)) return null;

            return Baskets[currentUser.Login];
        }

        public void SaveTemporaryBasket(ITemporaryBasket temporaryBasket)
        {
            var currentUser = userManager.GetCurrentUser();
            // Add throws on a key that is already present, so the old entry is removed first and
            // the new basket replaces it.
            if (Baskets.ContainsKey(currentUser.Login)) Baskets.Remove(currentUser.Login);
            Baskets.Add(currentUser.Login, temporaryBasket);
        }
    }
}
