/*
 * Validates an uploaded basket item by fetching its document from the client library, running
 * validation, and turning the outcome into a valid or invalid basket item. Any failure along the
 * way becomes a connector exception through the mapper.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Translation.Client;
using InvalidItem = AldaLio.Connectors.Core.Basket.InvalidBasketItem;

namespace AldaLio.Connectors.Core.Api
{
    public class ItemValidator : IItemValidator
    {
        private readonly ITranslationClientLibrary clientLibrary;
        private readonly IApi2GExceptionMapper exceptionMapper;

        public ItemValidator(ITranslationClientLibrary clientLibrary)
            : this(clientLibrary, new Api2GExceptionMapper())
        {
        }

        internal ItemValidator(ITranslationClientLibrary clientLibrary, IApi2GExceptionMapper exceptionMapper)
        {
            this.clientLibrary = clientLibrary;
            this.exceptionMapper = exceptionMapper;
        }

        public async Task<IBasketItem> Validate(IUploadedBasketItem item)
        {
            try
            {
                var document = await this.clientLibrary.FindDocument(item.DocumentId, CancellationToken.None);
                var validatedDocument = await document.Validate(CancellationToken.None);

                // Only the Failed status makes the item invalid; any other status counts as valid.
                return validatedDocument.Status == DocumentValidationStatus.Failed
                    ? ToInvalidBasketItem(item, validatedDocument)
                    : new ValidBasketItem(item);
            }
            catch (Exception exception)
            {
                throw this.exceptionMapper.MapToConnectorException(exception);
            }
        }

        /// <summary>
        /// Errors are joined with a semicolon and space, so the errors A and B become the single
        /// reason "A; B".
        /// </summary>
        private static BasketItem ToInvalidBasketItem(IBasketItem basketItem, IValidatedDocument validatedDocument)
            => new InvalidItem(basketItem, string.Join("; ", validatedDocument.Errors));
    }
}
