using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Core.Commands
{
    public class TemporaryProjectFactory : ITemporaryProjectFactory
    {
        /// <summary>
        /// Construct a new project based on a basket.
        /// </summary>
        /// <param name="basket">The basket to create a project from.</param>
        /// <param name="metadata">The metadata to create the project with.</param>
        /// <param name="apiManager">The API manager to get the maximum number of documents per project.</param>
        /// <param name="demoMode">True, if this project should be created on the demo API.</param>
        public async Task<IReadOnlyCollection<ITemporaryProject>> CreateTemporaryProject(IBasket basket, ICheckoutMetadata metadata, IApiManager apiManager, bool demoMode)
        {
            var maxDocumentsPerProject = await apiManager.MaxDocumentsPerProject;
            // Only IValidBasketItem items go into projects. The chunk count decides between one
            // project and several numbered ones.
            var projectChunks = basket.Items.OfType<IValidBasketItem>().ToList().SplitIntoChunksOf(maxDocumentsPerProject);

            // A single chunk keeps the caller's metadata object and title unchanged.
            return projectChunks.Count == 1 ?
                new [] {CreateTemporaryProject(demoMode, metadata, projectChunks.First())} :
                CreateMultipleProjects(metadata, demoMode, projectChunks);
        }

        private TemporaryProject[] CreateMultipleProjects(ICheckoutMetadata metadata, bool demoMode, IReadOnlyCollection<IReadOnlyCollection<IValidBasketItem>> projectChunks)
        {
            // Add a number to the metadata name, e.g. Title 01
            return projectChunks.Select((chunk, i) =>
            {
                // Numbering starts at 1, not 0.
                var chunkMetadata = SuffixMetadataWithNumber(metadata, i + 1);
                return CreateTemporaryProject(demoMode, chunkMetadata, chunk);
            }).ToArray();
        }

        private static ICheckoutMetadata SuffixMetadataWithNumber(ICheckoutMetadata metadata, int number)
        {
            // Cloned so that each chunk gets its own title. The clone still shares the
            // TargetLanguages list.
            var chunkMetadata = metadata.Clone();
            // D2 pads to two digits, giving "Title 01" through "Title 99". Number 100 gives "Title
            // 100".
            chunkMetadata.Title = $"{metadata.Title} {number:D2}";
            return chunkMetadata;
        }

        /// <summary>
        /// Each project gets a fresh Guid and the summed word count of its items, so items of 120
        /// and 80 words give 200.
        /// </summary>
        private TemporaryProject CreateTemporaryProject(bool demoMode, ICheckoutMetadata metadata, IReadOnlyCollection<IValidBasketItem> items) => 
            new TemporaryProject(Guid.NewGuid(), metadata,
                new List<ITemporaryProjectItem>(items.Select(ti => new TemporaryProjectItem(ti))),
                items.Sum(x => x.WordCount), demoMode);
    }
}
