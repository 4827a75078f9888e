/*
 * Turns a connector item id into the Episerver edit-view URL for that content, optionally for a
 * given language and content version. ResolvePath returns the same URL as a string. The
 * EditUrlResolver is fetched from the static ServiceLocator on every call rather than held by the
 * class.
 */
using System;
using System.Globalization;
using EPiServer.ServiceLocation;
using EPiServer.Web.Routing;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.Core;
using CoreContentReference = EPiServer.Core.ContentReference;

namespace AldaLio.Connectors.EpiServer.Initialization.Api
{
    internal class EpiserverDocumentPathResolver : IDocumentPathResolver
    {
        public string ResolvePath(Id itemId, CultureInfo language = null, int? version = null)
        {
            return ResolveUrl(itemId, language, version).ToString();
        }
        
        public Uri ResolveUrl(Id itemId, CultureInfo language = null, int? version = null)
        {
            var urlResolver = ServiceLocator.Current.GetInstance<EditUrlResolver>();
            
            var epiContentReference = itemId.ToContentReference();
            // With a version, the new reference carries the id, the version as its work id, and
            // the provider name. Without one, only id and provider are kept, so the URL does not
            // point at a specific version even if the converted reference held one.
            var epiContentReferenceForSpecificVersion = version.HasValue
                ? new CoreContentReference(epiContentReference.ID, version.Value, epiContentReference.ProviderName)
                : new CoreContentReference(epiContentReference.ID, epiContentReference.ProviderName);
            
            // A null language is passed on as is, leaving the language choice to the edit URL
            // resolver.
            var urlArguments = new EditUrlArguments { Language = language };
            var editUrlResult = urlResolver.GetEditViewUrl(epiContentReferenceForSpecificVersion, urlArguments);
            
            return editUrlResult.Uri;
        }
    }
}
