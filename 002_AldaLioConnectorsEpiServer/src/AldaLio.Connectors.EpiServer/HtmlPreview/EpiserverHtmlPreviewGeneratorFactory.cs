/*
 * Builds an HTML preview generator from an EPiServer preview URL source, backed by a newly created
 * content repository, and from temporary file storage. Each call creates new instances.
 */
using AldaLio.Connectors.Core.HtmlPreview;
using AldaLio.Connectors.EpiServer.Repository;

namespace AldaLio.Connectors.EpiServer.HtmlPreview
{
    public class EpiserverHtmlPreviewGeneratorFactory : IHtmlPreviewGeneratorFactory
    {
        public HtmlPreviewGenerator Create()
        {
            return new HtmlPreviewGenerator(
                new EpiserverPreviewUrl(ContentRepositoryFactory.Create()), 
                new TemporaryFileStorage());
        }
    }
}
