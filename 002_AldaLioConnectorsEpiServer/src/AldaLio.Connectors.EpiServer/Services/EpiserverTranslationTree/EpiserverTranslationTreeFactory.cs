/*
 * Produces the translation trees by fetching page and block types from the repository and
 * converting them with the content-type tree builder. Each Create call queries the repository
 * again.
 */
using AldaLio.Connectors.Core.Services.TranslationTree;

namespace AldaLio.Connectors.EpiServer.Services.EpiserverTranslationTree
{
    internal class EpiserverTranslationTreeFactory : ITranslationTreesFactory
    {
        private readonly IEpiserverContentTypeTree contentTypeTree;
        private readonly IEpiserverContentTypeRepository contentTypeRepository;

        public EpiserverTranslationTreeFactory(
            IEpiserverContentTypeTree contentTypeTree,
            IEpiserverContentTypeRepository contentTypeRepository)
        {
            this.contentTypeTree = contentTypeTree;
            this.contentTypeRepository = contentTypeRepository;
        }

        public ITranslationTree[] Create()
        {
            var pageTypes = contentTypeRepository.GetPageTypes();
            var blockTypes = contentTypeRepository.GetBlockTypes();

            // The order is fixed, with the page tree at index 0 and the block tree at index 1, for
            // code that reads by position.
            return new ITranslationTree[]
            {
                new PageTree(contentTypeTree.GetPageNodes(pageTypes)),
                new BlockTree(contentTypeTree.GetBlockNodes(blockTypes)),
            };
        }
    }
}
