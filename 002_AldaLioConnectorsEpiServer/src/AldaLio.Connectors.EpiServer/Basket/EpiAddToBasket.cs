/*
 * Commits the temporary basket after dropping the excluded items. It loads the temporary basket,
 * parses each excluded id as a content reference id and removes that item, then runs the commit
 * command on what remains.
 */
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Commands;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Services.Basket;

namespace AldaLio.Connectors.EpiServer.Basket
{
    public class EpiAddToBasket : IAddToBasket
    {
        private readonly ITemporaryBasketRepository temporaryBasketRepository;
        private readonly BasketCommitCommand basketCommitCommand;

        public EpiAddToBasket(
            ITemporaryBasketRepository temporaryBasketRepository,
            BasketCommitCommand basketCommitCommand)
        {
            this.temporaryBasketRepository = temporaryBasketRepository;
            this.basketCommitCommand = basketCommitCommand;
        }

        public void CommitTemporaryBasket(string[] excludedItemIds)
        {
            var tempBasket = temporaryBasketRepository.GetTemporaryBasket();

            // With an empty array the whole temporary basket is committed unchanged.
            foreach (var excludedId in excludedItemIds)
            {
                var id = ContentReferenceId.Parse(excludedId);

                tempBasket.RemoveItem(id);
            }

            basketCommitCommand.Execute(tempBasket);
        }
    }
}
