/*
 * Declares an uploaded basket item with its document id, field descriptions and word count.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.Core.Basket
{
    public interface IUploadedBasketItem : IBasketItem
    {
        int DocumentId { get; }

        IReadOnlyCollection<ExportedFieldDescription> ExportedFieldDescriptions { get; }

        int WordCount { get; }
    }
}
