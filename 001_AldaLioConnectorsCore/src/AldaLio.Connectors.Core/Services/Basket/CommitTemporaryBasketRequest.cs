/*
 * Request body for committing the temporary basket: the ids of items to leave out.
 */
namespace AldaLio.Connectors.Core.Services.Basket
{
    public class CommitTemporaryBasketRequest
    {
        public string[] ExcludedItemIds { get; set; }
    }
}
