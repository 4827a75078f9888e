/*
 * Reads page types and block types from Episerver's two content-type repositories and wraps them
 * as connector content types. Listing leaves out system types. Lookup by id scans the full list
 * and returns null when nothing matches, so callers must handle a missing type.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.DataAbstraction;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.EpiServer.Extensions;

namespace AldaLio.Connectors.EpiServer
{
    internal class EpiserverContentTypeRepository : IEpiserverContentTypeRepository
    {
        private readonly IContentTypeRepository<PageType> pageTypeRepository;
        private readonly IContentTypeRepository<BlockType> blockTypeRepository;

        public EpiserverContentTypeRepository(IContentTypeRepository<PageType> pageTypeRepository, IContentTypeRepository<BlockType> blockTypeRepository)
        {
            this.pageTypeRepository = pageTypeRepository;
            this.blockTypeRepository = blockTypeRepository;
        }

        public IReadOnlyCollection<IEpiserverContentType> GetPageTypes() => 
            GetContentTypes(pageTypeRepository).ReadOnly();

        public IEpiserverContentType GetPageType(int id) => 
            ToContentType(GetContentType(pageTypeRepository, id));

        public IReadOnlyCollection<IEpiserverContentType> GetBlockTypes() => GetContentTypes(blockTypeRepository).ReadOnly();

        public IEpiserverContentType GetBlockType(int id) => ToContentType(GetContentType(blockTypeRepository, id));


        private static IEpiserverContentType ToContentType(ContentType contentType)
       {
           return contentType == null ? null : new EpiserverContentType(contentType);
       }

        private static IEnumerable<IEpiserverContentType> GetContentTypes<T>(IContentTypeRepository<T> contentRepository) where T : ContentType
        {
            // ToList materialises the wrapped types, so the repository is queried once here rather
            // than on each enumeration of the result.
            return contentRepository.List().Where(pt => pt.IsNotSystemPageType()).Select(s => new EpiserverContentType(s)).ToList();
        }

        /// <summary>
        /// A linear search over the whole List() result. Unlike the listing methods, it does not
        /// filter out system types.
        /// </summary>
        private static T GetContentType<T>(IContentTypeRepository<T> contentRepository, int id) where T : ContentType => contentRepository.List().FirstOrDefault(pt => pt.ID == id);
    }
}
