/*
 * Serves session-enabled ASMX endpoints that browser script calls to read and change the current
 * user's basket, temporary basket and translation projects. Most methods get a service from the
 * single factory field, call one operation and have its response write itself to the HTTP
 * response, so the method returns nothing. The item lookups instead load a basket from a
 * repository and build one tree item wrapped in an OkResponse. The string-returning methods create
 * a new Gadget on each call and return its string through the ASMX serializer. Every method sets
 * EnableSession so the call can use the ASP.NET session.
 */
using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer.Web;
using EPiServer.Web.Routing;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Services.Basket;
using AldaLio.Connectors.Core.Services.Projects;
using AldaLio.Connectors.Core.Services.Response;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Basket;
using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.EpiServer.Helpers;
using AldaLio.Connectors.EpiServer.Repository;
using AldaLio.Connectors.EpiServer.Strategies.Transaction;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Web.Script.Serialization;
using System.Web.Services;

namespace AldaLio.Connectors.EpiServer.Services
{
    /// <summary>
    /// ScriptService lets client script call these methods and receive JSON, subject to each
    /// method's ScriptMethod settings.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class ProjectWebservice : WebService
    {

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json,
            XmlSerializeString = false)]
        public void GetBasketState()
        {
            // The service's response object writes itself to Context.Response, so the method is
            // void and the client reads whatever WriteTo emits.
            factory.CreateBasketService().GetBasketContent().WriteTo(Context.Response);
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, 
            XmlSerializeString = false)]
        public void GetLatestTransactionFancytree()
        {
            factory.CreateTemporaryBasketService().GetTemporaryBasketContent().WriteTo(Context.Response);
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, 
            XmlSerializeString = false)]
        public void GetAssignments(Guid projectId)
        {
            // The projectId arrives already bound to a Guid by the ASMX layer, so the client must
            // send a valid Guid string.
            factory.CreateProjectsService().GetAssignments(projectId).WriteTo(Context.Response);
        }

        [WebMethod(EnableSession = true)]
        public void RemoveDocumentFromBasket(string documentId)
        {
            // Removal is done by setting the item's selection to false through the basket service,
            // not by a separate delete call.
            factory.CreateBasketService().UpdateBasketItemSelection(documentId, false).WriteTo(Context.Response);
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public void GetActiveProjects()
        {
            // UseHttpGet allows this read-only call over HTTP GET as well as POST.
            factory.CreateProjectsService().GetProjectsInProgress().WriteTo(Context.Response);
        }

        [WebMethod(EnableSession = true)]
        public void GetBasketItem(string itemId)
        {
            var basket = CurrentUserBasketRepositoryFactory.Create().GetBasket();
            // Items are matched by comparing Id.ToString() with itemId, so the client must send
            // the id in that exact text form. First throws InvalidOperationException when nothing
            // matches.
            var item = basket.Items.First(x => x.Id.ToString() == itemId);
            // The tree item is built from one basket item and wrapped in an OkResponse before it
            // is written.
            new OkResponse(new BasketTreeItemFactory(new EpiImageManager(), DocumentPathResolverFactory.Create()).CreateTreeItem(item)).WriteTo(Context.Response);
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public void GetCompletedProjects()
        {
            factory.CreateProjectsService().GetCompletedProjects().WriteTo(Context.Response);
        }

        [WebMethod(EnableSession = true)]
        public void SetReimportStatusOnDocument(int assignmentId, int documentId, string projectId, string targetLanguage)
        {
            // Guid.Parse throws on a null or malformed projectId before any service is created, so
            // no response is written in that case.
            var request = new ReImportDocumentRequest { ProjectId = Guid.Parse(projectId), AssignmentId = assignmentId, DocumentId = documentId, TargetLanguage = targetLanguage };
            factory.CreateProjectReimportService().ReImport(request).WriteTo(Context.Response);
        }

        [WebMethod(EnableSession = true)]
        public void RemoveDocumentsFromTemporaryBasket(string[] documentIds)
        {
            // Nothing is written to the response here, so the client gets an empty body on
            // success.
            var ttb = TemporaryBasketRepositoryFactory.Create().GetTemporaryBasket();
            foreach (var documentId in documentIds)
            {
                // Items are removed one at a time in array order. A null array throws as soon as
                // the loop starts.
                ttb.RemoveItem(ContentReferenceId.Parse(documentId));
            }
        }

        /// <summary>
        /// Return the amount of an items in a basket and the language of the basket
        /// </summary>
        /// <param name="includingTemporaryBasket">
        /// if <c>true</c> it calculates the amount of temporary basket checking the id's of the items
        /// </param>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json,
            XmlSerializeString = true)]
        public string GetBasketBriefDetails(bool includingTemporaryBasket)
        {
            // Returns the same string that GetCurrentBasket returns.
            return new Gadget().GetCurrentBasket();
        }

        [WebMethod(EnableSession = true)]
        public void GetTemporaryBasketItem(string itemId)
        {
            var ttb = TemporaryBasketRepositoryFactory.Create().GetTemporaryBasket();
            // Uses the same string comparison as GetBasketItem and throws the same way when no
            // item matches.
            var item = ttb.Items.First(x => x.Id.ToString() == itemId);
            // Unlike the main basket tree, this factory also takes a BasketItemErrorMapper when it
            // builds the tree item.
            new OkResponse(new TemporaryBasketTreeItemFactory(new EpiImageManager(), DocumentPathResolverFactory.Create(), new BasketItemErrorMapper()).CreateTreeItem(item)).WriteTo(Context.Response);
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json,
            XmlSerializeString = true)]
        public string GetCurrentBasket()
        {
            return new Gadget().GetCurrentBasket();
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json,
            XmlSerializeString = false)]
        public string CheckPageSubitems(string pageId, string language)
        {
            // With XmlSerializeString set to false, the returned string is serialized as a JSON
            // string.
            return new Gadget().CheckPageSubitems(pageId, language);
        }

        [WebMethod(EnableSession = true)]
        public void ClearBasketSession()
        {
            new Gadget().ClearBasketSession();
        }

        [WebMethod(EnableSession = true)]
        public string GetLanguageIconUrl(string languageName)
        {
            return new Gadget().GetLanguageIconUrl(languageName);
        }

        [WebMethod(EnableSession = true)]
        public string TryAddBasketItems(string contentId, bool withChildren, string language)
        {
            return new Gadget().TryAddBasketItems(contentId, withChildren, language);
        }

        [WebMethod(EnableSession = true)]
        public void RetryProjectCreation(Guid scProjectId)
        {
            // The restart service's response, whether success or error, is written the same way as
            // the other factory calls.
            factory.CreateProjectRestartService().RestartProjectCreation(scProjectId).WriteTo(Context.Response);
        }

        /// <summary>
        /// The field is initialized with each instance, so every web service object has its own
        /// factory that all the factory-based methods share.
        /// </summary>
        private readonly EpiserverPureDiWebServiceFactory factory = new EpiserverPureDiWebServiceFactory();
    }
}
