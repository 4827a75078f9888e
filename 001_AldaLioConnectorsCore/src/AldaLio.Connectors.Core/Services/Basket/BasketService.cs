/*
 * Reads or changes the current user's basket through the repository and answers with response
 * objects. Content and revalidation both turn the basket items into a tree via the tree builder
 * and attach counts from GetBasketState. Selection changes save the whole basket and return only
 * the counts. Each public method logs any exception and rethrows it with a bare throw, which keeps
 * the original stack trace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services.Response;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public class BasketService
    {
        private readonly ICurrentUserBasketRepository basketRepository;
        private readonly IBasketTreeBuilder basketTreeBuilder;

        public BasketService(ICurrentUserBasketRepository basketRepository, IBasketTreeBuilder basketTreeBuilder)
        {
            this.basketRepository = basketRepository;
            this.basketTreeBuilder = basketTreeBuilder;
        }

        public IResponse GetBasketContent()
        {
            try
            {
                var basketItems = basketRepository.GetBasket().Items;
                var basketTreeItems = basketTreeBuilder.BuildBasketTree(basketItems);
                var basketStatus = GetBasketState(basketItems);

                return new OkResponse(new BasketResponse(basketTreeItems.ToArray(), basketStatus));
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting basket content.", ex);
                throw;
            }
        }

        public IResponse RevalidateBasket()
        {
            try
            {
                // The revalidation runs as a callback inside UpdateUserBasket, and the items are
                // taken from the basket that call returns, so the tree and counts reflect the
                // revalidated state.
                var basketItems = basketRepository.UpdateUserBasket(b => { b.ReValidate(); }).Items;
                var basketTreeItems = basketTreeBuilder.BuildBasketTree(basketItems);
                var basketStatus = GetBasketState(basketItems);

                return new OkResponse(new BasketResponse(basketTreeItems.ToArray(), basketStatus));
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting re-validated basket content.", ex);
                throw;
            }
        }

        public IResponse UpdateBasketItemSelection(string id, bool isSelected)
        {
            try
            {
                var basket = basketRepository.GetBasket();
                var basketItems = basket.Items;
                // Matching is by exact string equality against Id.ToString(), so the caller must
                // send the id in the same text format and letter case.
                var item = basketItems.FirstOrDefault(i => i.Id.ToString() == id);
                if (item == null)
                {
                    return new NotFoundResponse();
                }
                // The item is changed in place and then the whole basket is saved; the counts
                // below are computed from the same, already updated item list.
                item.IsSelected = isSelected;
                basketRepository.SaveBasket(basket);
                return new OkResponse(new BasketStateResponse(GetBasketState(basketItems)));
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while updating basket item selection.", ex);
                throw;
            }
        }

        public IResponse GetWordsCount()
        {
            try
            {
                // Only selected items that are valid contribute; an empty or all-unselected basket
                // sums to 0.
                var wordsCount = basketRepository.GetBasket().Items
                    .Where(item => item.IsSelected)
                    .OfType<IValidBasketItem>()
                    .Sum(item => item.WordCount);
                return new OkResponse(new { WordsCount = wordsCount });
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting words number.", ex);
                throw;
            }
        }

        private static BasketState GetBasketState(IReadOnlyCollection<IBasketItem> basketItems)
        {
            if (basketItems == null)
            {
                return new BasketState();
            }
            var selectedItems = basketItems.Where(i => i.IsSelected).ToList();
            var validItemsCount = selectedItems.Count(item => item is IValidBasketItem);
            var failedItemsCount = selectedItems.Count(item => item is IInvalidBasketItem);
            // Selected items that are neither valid nor invalid count as processing, e.g. 5
            // selected with 3 valid and 1 invalid gives 1 processing.
            var processingCount = selectedItems.Count - validItemsCount - failedItemsCount;
            return new BasketState(validItemsCount, failedItemsCount, processingCount);
        }
    }
}
