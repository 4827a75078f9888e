/*
 * Defines building translation-tree nodes from Episerver content types, with page types and block
 * types turned into read-only node collections by separate methods.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Services.TranslationTree;

namespace AldaLio.Connectors.EpiServer.Services.EpiserverTranslationTree
{
    internal interface IEpiserverContentTypeTree
    {
        IReadOnlyCollection<INode> GetPageNodes(IReadOnlyCollection<IEpiserverContentType> pageTypes);

        IReadOnlyCollection<INode> GetBlockNodes(IReadOnlyCollection<IEpiserverContentType> blockTypes);
    }
}
