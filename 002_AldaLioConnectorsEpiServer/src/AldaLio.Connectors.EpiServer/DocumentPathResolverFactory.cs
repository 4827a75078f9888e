/*
 * Builds the document path resolver on each call, taking the content repository and the edit URL
 * resolver from the Episerver service locator.
 */
using EPiServer.Web.Routing;
using AldaLio.Connectors.Core;

namespace AldaLio.Connectors.EpiServer
{
    internal static class DocumentPathResolverFactory
    {
        public static IDocumentPathResolver Create()
        {
            var locator = new EpiserverServiceLocator();
            return new EpiserverDocumentPathResolver(locator.GetInstance<EPiServer.IContentRepository>(), locator.GetInstance<EditUrlResolver>());
        }
    }
}
