/*
 * Creates the EPiServer preview link generator over a content repository taken from
 * ContentRepositoryFactory.
 */
using AldaLio.Connectors.Core;
using AldaLio.Connectors.EpiServer.Repository;

namespace AldaLio.Connectors.EpiServer
{
    public static class PreviewLinkGeneratorFactory
    {
        public static IPreviewLinkGenerator Create() => new EpiserverPreviewLinkGenerator(ContentRepositoryFactory.Create());
    }
}
