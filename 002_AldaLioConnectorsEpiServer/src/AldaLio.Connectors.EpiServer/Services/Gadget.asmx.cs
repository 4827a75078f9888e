/*
 * Script-callable web methods that report the current basket's size and language, check whether
 * content has descendants, clear the basket, return a language icon path, and stage content into a
 * temporary basket. Each method logs failures through ConnectorContext.Log and rethrows them. The
 * one exception is a missing culture mapping while adding items, which instead becomes a 412
 * response carrying a translated message. The content and basket repositories are created once per
 * service instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Web.Script.Services;
using System.Web.Services;
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;
using AldaLio.Connectors.EpiServer.Fields;
using AldaLio.Connectors.EpiServer.Repository;
using AldaLio.Connectors.EpiServer.Strategies.Transaction;

namespace AldaLio.Connectors.EpiServer.Services
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [ScriptService]
    public class Gadget : SecureWebService
    {
        /// <summary>
        /// Both repositories are built by their factories when the instance is constructed.
        /// CheckPageSubitems and TryAddBasketItems share this content repository.
        /// </summary>
        private readonly IContentRepository contentRepository = ContentRepositoryFactory.Create();
        private readonly ICurrentUserBasketRepository basketRepository =
            CurrentUserBasketRepositoryFactory.Create();

        /// <summary>
        /// Serializes the item count and the language name. The language is null when the basket
        /// has no language set.
        /// </summary>
        [WebMethod]
        [ScriptMethod(
            ResponseFormat = ResponseFormat.Json,
            XmlSerializeString = true)]
        public string GetCurrentBasket()
        {
            try
            {
                IBasket basket = basketRepository.GetBasket();

                var currentBasket = new
                {
                    itemCount = basket.Items.Count,
                    language = basket.Language?.Name
                };

                return JsonExtensions.JsonSerialize(currentBasket, false);
            }
            catch (Exception exception)
            {
                ConnectorContext.Log.Error("Error getting current basket.", exception);

                throw;
            }
        }

        /// <summary>
        /// pageId must parse as a ContentReference; a parse failure is logged and rethrown like any
        /// other error. The response is the serialized boolean from HasDescendants for the given
        /// language.
        /// </summary>
        [WebMethod]
        [ScriptMethod(
            ResponseFormat = ResponseFormat.Json,
            XmlSerializeString = false)]
        public string CheckPageSubitems(string pageId, string language)
        {
            try
            {
                return JsonExtensions.JsonSerialize(
                    contentRepository.HasDescendants(ContentReference.Parse(pageId), language), false);
            }
            catch (Exception exception)
            {
                ConnectorContext.Log.Error("Error while checking page sub-items.", exception);

                throw;
            }
        }

        /// <summary>
        /// The items are cleared inside the callback passed to UpdateUserBasket rather than on a
        /// basket fetched separately.
        /// </summary>
        [WebMethod]
        public void ClearBasketSession()
        {
            try
            {
                basketRepository.UpdateUserBasket(basket => { basket.ClearAllItems(); });
            }
            catch (Exception exception)
            {
                ConnectorContext.Log.Error("Error while clearing current basket session.",
                    exception);

                throw;
            }
        }

        /// <summary>
        /// A new language repository is built on every call, and the result is whatever
        /// GetIconPathFor returns for the name.
        /// </summary>
        [WebMethod]
        public string GetLanguageIconUrl(string languageName)
        {
            try
            {
                return CreateEpiserverLanguageRepository().GetIconPathFor(languageName);
            }
            catch (Exception exception)
            {
                ConnectorContext.Log.Error("Error while getting language icon URL.", exception);

                throw;
            }
        }

        /// <summary>
        /// ILanguageBranchRepository is resolved from the platform service locator each time.
        /// </summary>
        private static EpiserverLanguageRepository CreateEpiserverLanguageRepository()
        {
            var language = new EpiserverServiceLocator().GetInstance<EPiServer.DataAbstraction.ILanguageBranchRepository>();

            return new EpiserverLanguageRepository(language);
        }

        /// <summary>
        /// Returns an empty string on success. The one handled failure sets a 412 status and
        /// returns the message as the body.
        /// </summary>
        [WebMethod]
        public string TryAddBasketItems(string contentId, bool withChildren, string language)
        {
            try
            {
                // A null, empty or whitespace id is rejected before ContentReference.Parse is
                // reached.
                if (string.IsNullOrWhiteSpace(contentId)) throw new ArgumentException(nameof(contentId));

                var settings = ConnectorSettingsRepositoryFactory.Create();

                var reference = ContentReference.Parse(contentId);
                var fields = new WithRelatedItems(contentRepository, settings, FieldFactoryFactory.Create());

                // When withChildren is true, ItemWithDescendants wraps the WithRelatedItems source
                // to include descendants. Otherwise only that source's items for the reference are
                // used.
                var items = withChildren ?
                    new ItemWithDescendants(contentRepository, fields).GetItems(reference, language) :
                    fields.GetItems(reference, language);

                // The HashSet uses the item-id comparer, so items with equal ids collapse into one
                // before the temporary basket is built.
                var temporaryBasket = TemporaryBasketFactoryFactory.Create().Create(
                    new HashSet<IItem>(items, ItemIdEqualityComparerFactory.Create()));

                TemporaryBasketRepositoryFactory.Create().SaveTemporaryBasket(temporaryBasket);

                return string.Empty;
            }
            catch (CultureMappingNotFoundException exception)
            {
                ConnectorContext.Log.Error("Error while trying to add basket items.", exception);

                var translationDictionary = new EpiTranslationDictionary();
                var errorMessage = string.Format(
                    translationDictionary.Lookup(
                        TranslationDictionaryDomain.ShowTransaction,
                        "cultureMappingNotFound"),
                    language);

                // The error is returned instead of rethrown, so the client receives the status
                // code and the readable message.
                return CreateErrorResponse(HttpStatusCode.PreconditionFailed, errorMessage);
            }
            catch (Exception exception)
            {
                ConnectorContext.Log.Error("Error while trying to add basket items.", exception);

                throw;
            }
        }

        /// <summary>
        /// This sets the status and content type on the current response. TrySkipIisCustomErrors
        /// keeps IIS from swapping the returned body for its own error page.
        /// </summary>
        private string CreateErrorResponse(HttpStatusCode statusCode, string body)
        {
            Context.Response.StatusCode = (int)statusCode;
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.TrySkipIisCustomErrors = true;

            return body;
        }
    }
}
