/*
 * Looks up content types either as full lists or by integer id, with page types and block types
 * served by separate calls.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.EpiServer
{
    internal interface IEpiserverContentTypeRepository
    {
        IReadOnlyCollection<IEpiserverContentType> GetPageTypes();

        IEpiserverContentType GetPageType(int id);

        IReadOnlyCollection<IEpiserverContentType> GetBlockTypes();

        IEpiserverContentType GetBlockType(int id);
    }
}
