using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.Core.Commands
{
    /// <summary>
    /// The command for committing items to a user basket
    /// </summary>
    public class BasketCommitCommand
    {
        private readonly ILog log;
        private readonly IFieldFactory fieldFactory;
        private readonly ICurrentUserBasketRepository basketRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasketCommitCommand"/> class
        /// </summary>
        /// <param name="log">The log instance used by this command</param>
        /// <param name="fieldFactory">Instance of the <see cref="IFieldFactory"/> to use for identifying unsupported fields</param>
        /// <param name="basketRepository">Instance of the <see cref="ICurrentUserBasketRepository"/> to use for saving the user's basket</param>
        public BasketCommitCommand(ILog log, IFieldFactory fieldFactory, ICurrentUserBasketRepository basketRepository)
        {
            this.log = log;
            this.fieldFactory = fieldFactory;
            this.basketRepository = basketRepository;
        }

        /// <summary>
        /// Commits the selected items of a given temporary basket to the user basket.
        /// </summary>
        /// <param name="temporaryBasket">The temporary basket to commit the items from what to commit from</param>
        public void Execute(ITemporaryBasket temporaryBasket)
        {
            if (temporaryBasket == null)
            {
                throw new ArgumentNullException(nameof(temporaryBasket));
            }

            // Only CmsValid items are committed. Invalid ones are not added, yet they are still
            // cleared from the temporary basket below.
            var validItems = temporaryBasket.Items.Where(x => x.CmsValid).ToList();
            // Unsupported field types only produce a warning, and the items are added anyway.
            ReportUnsupportedFieldTypes(validItems);

            var basket = basketRepository.GetBasket();
            // Merges by Id. Existing items with other Ids stay, and items with the same Id follow
            // the set's version rule.
            basket.UpdateWith(validItems);
            basketRepository.SaveBasket(basket);

            // Cleared only after the save, so a failing save leaves the temporary items in place.
            temporaryBasket.Clear();

            // The count is the whole user basket's size, not the number of items just committed.
            log.Info($"Items were committed to user basket. Number of items: {basket.Items.Count}.");
        }

        private void ReportUnsupportedFieldTypes(IEnumerable<IBasketItem> validItems)
        {
            // Distinct lists each unsupported type once, however many items use it.
            var unsupportedFieldTypes =
                validItems.SelectMany(fieldFactory.CreateFields)
                    .OfType<UnsupportedField>()
                    .Select(f => f.UnderlyingType)
                    .Distinct()
                    .ToList();

            if (!unsupportedFieldTypes.Any()) return;

            log.Warning($"Adding items with unsupported fields to the basket. The field types are:{Environment.NewLine}{CommaAndNewLineSeparated(unsupportedFieldTypes)}");
        }

        private static string CommaAndNewLineSeparated(IEnumerable<Type> unsupportedFieldTypes)
        {
            return string.Join($",{Environment.NewLine}", unsupportedFieldTypes);
        }
    }
}
