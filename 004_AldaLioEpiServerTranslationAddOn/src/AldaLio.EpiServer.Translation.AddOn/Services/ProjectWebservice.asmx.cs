/*
 * Serves the add-on's client script through session-enabled ASMX web methods that read and change
 * the current user's translation basket, its temporary basket and translation projects. Each call
 * builds its own EPiServer-backed managers and repositories, loads the basket or project, and maps
 * the entities to POCO types. The result goes out as JSON, either as the returned string or
 * written straight to the response. The basket and temporary basket are looked up again on every
 * request, so the class keeps no state between calls apart from the shared content repository
 * field. Both project lists pass through SerializeOrders, which reads the paging, search and sort
 * parameters from the query string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer.Shell.Services.Rest;
using EPiServer.Web;
using EPiServer.Web.Routing;
using log4net;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.BasketTree;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.EpiServer.Translation.AddOn.Basket;
using AldaLio.EpiServer.Translation.AddOn.Business;
using AldaLio.EpiServer.Translation.AddOn.Business.Entities.Dtos;
using AldaLio.EpiServer.Translation.AddOn.Business.FrontEndTranslation;
using AldaLio.EpiServer.Translation.AddOn.Extensions;
using AldaLio.EpiServer.Translation.AddOn.Helpers;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using AldaLio.EpiServer.Translation.AddOn.Settings;
using AldaLio.EpiServer.Translation.AddOn.Strategies.Transaction;
using ContextMode = EPiServer.Web.ContextMode;
using IContentRepository = AldaLio.EpiServer.Translation.AddOn.Repository.IContentRepository;

namespace AldaLio.EpiServer.Translation.AddOn.Services
{
    using Basket = AldaLio.Connectors.Core.Basket.Basket;

    /// <summary>
    /// Summary description for ProjectWebservice
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class ProjectWebservice : WebService
    {
        /// <summary>
        /// Built once per service instance from the service locator. The mappers and every
        /// EpiItemManager and EpiBasketTreeHelper created here go through it, so all content
        /// lookups in this class use the registered loader and version repository.
        /// </summary>
        readonly IContentRepository contentRepository = new EpiContentRepository(ServiceLocator.Current.GetInstance<IContentLoader>(), ServiceLocator.Current.GetInstance<IContentVersionRepository>());

        [WebMethod(EnableSession = true)]       
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, XmlSerializeString = false)]       
        public void GetBasketState()
        {
            // The basket is resolved through the user manager and basket repository on each call,
            // so the state always reflects what is stored for the current user.
            var basket = Basket.GetCurrentBasket(new EpiUserManager(), new EpiBasketRepository());
            var helper = new EpiBasketTreeHelper(contentRepository);
            var builder = new BasketTreeBuilder(new EpiImageManager(), helper);
            // The service counts as unavailable as soon as any single invalid item carries the
            // UserLanguageCouldntBeMapped code. For example, a basket with 5 items, 3 valid and 2
            // invalid, reports totals of 5, 3 and 2.
            var state = new BasketStateInfo
            {
                IsServiceAvaliable = !basket.Items.Any(x => x is InvalidBasketItem && ((InvalidBasketItem) x).ErrorCode == DocumentValidationErrorCode.UserLanguageCouldntBeMapped),
                HasLanguageMapping = DoesLanguageMappingExist(basket.Language),
                RootItem = builder.BuildBasketTree(basket.Items),
                TotalDocumentCount = basket.Items.Count,
                ValidDocumentCount = basket.Items.Count(x => x is ValidBasketItem),
                InvalidDocumentCount = basket.Items.Count(x => x is InvalidBasketItem),
            };
            // The method is void, so the JSON is written to the response body directly instead of
            // being returned through the ASMX serializer.
            Context.Response.Write(state.JsonSerialize(true));
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, XmlSerializeString = false)]        
        public void GetLatestTransactionFancytree()
        {
            // Reads the temporary basket, which TryAddBasketItems fills before the items are
            // committed to the real basket.
            var basket = TemporaryBasketManager.GetTemporaryBasket(new EpiUserManager());
            TemporaryBasket transaction = basket;
            var helper = new EpiBasketTreeHelper(contentRepository);
            var builder = new BasketTreeBuilder(new EpiImageManager(), helper);
            // The tree is wrapped in an anonymous object, so the client receives the nodes under
            // an "items" key rather than as a bare array.
            var tree = new { items = builder.BuildTemporaryBasketTree(transaction.Items) };
            Context.Response.Write(tree.JsonSerialize(true));
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, XmlSerializeString = false)]
        public string GetAssignments(Guid projectId)
        {
            var projectRepository = new EpiProjectRepository();
            var cynevexProject = projectRepository.FindProject(projectId);

            // If no stored project has this id, the project may still exist only as a temporary
            // project. That lookup returns an empty list when neither kind of project is found.
            if (cynevexProject == null)
            {
                var list = MapTemporaryProjectInfoToAssignmentsPoco(projectId);
                return list.JsonSerialize();
            }

            // A stored project with a null or empty assignment list serializes as an empty JSON
            // array, so the client always gets an array.
            if (cynevexProject.Assignments == null || !cynevexProject.Assignments.Any())
            {
                return new List<AssignmentPoco>().JsonSerialize();
            }

            return cynevexProject.Assignments.Select(MapAssignmentToPoco).JsonSerialize();
        }

        [WebMethod(EnableSession = true)]        
        public void RemoveDocumentFromBasket(string documentId)
        {
            var basket = Basket.GetCurrentBasket(new EpiUserManager(), new EpiBasketRepository());

            // The raw id is wrapped in StringId, the same id type that GetBasketItem compares
            // against when it looks items up.
            basket.RemoveItem(new StringId(documentId));
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public string GetActiveProjects()
        {
            var projectRepository = new EpiProjectRepository();
            // Temporary projects are listed first, followed by stored projects whose status is
            // OnGoing. Every temporary project counts as active, including one that has an error.
            // This order only survives into the output when the request gives no sort parameter.
            var projects = MapTemporaryProjectsToPocos(projectRepository.GetAllTemporaryProjects())
                .Concat(MapProjectsToPocos(projectRepository.GetAllProjects().Where(project => project.Status == ProjectStatus.OnGoing))).ToList();
            return SerializeOrders(projects);
        }

        [WebMethod(EnableSession = true)]
        public string GetBasketItem(string itemId)
        {
            var basket = Basket.GetCurrentBasket(new EpiUserManager(), new EpiBasketRepository());
            var itemIdReference = new StringId(itemId);

            // Matching uses the == operator of the id type. FirstOrDefault yields null when no
            // item has this id.
            return MapBasketItemToPoco(basket.Items.FirstOrDefault(x => x.Id == itemIdReference)).JsonSerialize(true);
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public string GetCompletedProjects()
        {
            var projectRepository = new EpiProjectRepository();
            // Takes every status except OnGoing, so Finished, Cancelled and HasError projects all
            // appear here. Temporary projects never appear in this list.
            var orders = projectRepository.GetAllProjects().Where(project => project.Status != ProjectStatus.OnGoing);
            return SerializeOrders(MapProjectsToPocos(orders));
        }

        [WebMethod(EnableSession = true)]
        public void SetReimportStatusOnDocument(int assignmentId, int documentId, string projectId)
        {
            var projectRepository = new EpiProjectRepository();
            // Guid.Parse throws a FormatException when the projectId string is not a valid GUID.
            var project = projectRepository.FindProject(Guid.Parse(projectId));
            var apiManager = ApiManager.CreateApiManager(new EpiTranslationSettingsManager(), new EpiserverEnvironment());
            // The connector check runs before the background work starts, so a missing
            // configuration fails this request itself.
            if (apiManager == null)
                throw new ConnectorNotConfiguredException();
            
            // The task is not awaited, so the web method returns before the reimport finishes. The
            // lambda creates its own project repository, item importer and item manager.
            Task.Run(async () =>
            {
                await project.ReimportDocumentAsync(apiManager, new EpiProjectRepository(), new EpiItemImporter(ServiceLocator.Current.GetInstance<EPiServer.IContentRepository>()), new EpiItemManager(contentRepository), documentId, assignmentId);
            });

        }

        [WebMethod(EnableSession = true)]
        public void RemoveDocumentsFromTemporaryBasket(string[] documentIds)
        {
            var temporaryBasket = TemporaryBasketManager.GetTemporaryBasket(new EpiUserManager());

            // Ids are removed one at a time in the order given. An empty array leaves the
            // temporary basket unchanged.
            foreach (var documentId in documentIds)
            {
                temporaryBasket.RemoveItem(new StringId(documentId));
            }
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, XmlSerializeString = true)]
        public string GetBasketBriefDetails(bool includingTemporaryBasket)
        {
            var basket = Basket.GetCurrentBasket(new EpiUserManager(), new EpiBasketRepository());
            // Without the flag, the result covers only the saved basket's item count and language.
            if (!includingTemporaryBasket)
            {
                return new BasketBriefDetails(basket.Items.Count, basket.Language).JsonSerialize(true);
            }

            var tmpBasket = TemporaryBasketManager.GetTemporaryBasket(new EpiUserManager());
            // A missing or empty temporary basket gives the same answer as leaving the flag off.
            if (tmpBasket == null || !tmpBasket.Items.Any())
            {
                return new BasketBriefDetails(basket.Items.Count, basket.Language).JsonSerialize(true);
            }else
            {
                // The saved basket's language wins only if it has items. Otherwise the pending
                // temporary basket supplies the language, so an empty basket does not hide the
                // language about to be added.
                string language = basket.Items.Any() ? basket.Language : tmpBasket.Language;
                // The count is the figure CountItemsNumberAfterCommit gives for merging the
                // temporary basket into the saved one, not a plain sum of the two counts.
                return new BasketBriefDetails(basket.CountItemsNumberAfterCommit(tmpBasket), language).JsonSerialize(true);
            }

        }

        [WebMethod(EnableSession = true)]
        public string GetTemporaryBasketItem(string itemId)
        {

            var basket = TemporaryBasketManager.GetTemporaryBasket(new EpiUserManager());

            var itemIdReference = new StringId(itemId);
            // Temporary items are mapped without a word count, so the client gets no WordCount
            // value for them.
            var item = MapTemporaryBasketItemToPoco(basket.Items.FirstOrDefault(x => x.Id == itemIdReference));

            if (item.ValidationResult == null)
            {
                item.ValidationResult = new TreeItemValidationResult(true, 0, string.Empty);
            }


            return item.JsonSerialize(true);
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, XmlSerializeString = true)]
        public string GetCurrentBasket()
        {
            return Basket.GetCurrentBasket(new EpiUserManager(), new EpiBasketRepository()).JsonSerialize();
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, XmlSerializeString = false)]
        public string CheckPageSubitems(string pageId, string language)
        {
            // ContentReference.Parse throws on an unparsable page id. The boolean result is
            // returned as serialized JSON.
            return contentRepository.HasDescendants(EPiServer.Core.ContentReference.Parse(pageId), language).JsonSerialize();
        }

        [WebMethod(EnableSession = true)]
        public void ClearBasketSession()
        {
            // ClearAllItems receives a project metadata repository factory along with the request
            // to empty the basket.
            Basket.GetCurrentBasket(new EpiUserManager(), new EpiBasketRepository()).ClearAllItems(new EpiProjectMetadataRepositoryFactory());
        }

        [WebMethod(EnableSession = true)]
        public string GetLanguageIconUrl(string languageName)
        {
            return LanguageHelper.GetIconPathForLang(languageName);
        }

        [WebMethod(EnableSession = true)]
        public string TryAddBasketItems(string contentId, bool withChildren, string language)
        {
            // A null, empty or whitespace content id is rejected before any manager is created.
            if (string.IsNullOrWhiteSpace(contentId))
            {
                throw new ArgumentException("contentId");
            }
            var userManager = new EpiUserManager();
            var settingsManager = new EpiTranslationSettingsManager();
            var itemManager = new EpiItemManager(contentRepository);
            var dictionary = new EpiTranslationDictionary();
            try
            {
                var reference = EPiServer.Core.ContentReference.Parse(contentId);

                // With withChildren set, ItemWithDecendants collects the item together with its
                // descendants and also receives the settings manager. Otherwise SingleItem returns
                // only the referenced content in the given language.
                var items = withChildren
                    ? new ItemWithDecendants(reference, language, contentRepository, userManager, settingsManager).GetItems()
                    : new SingleItem(reference, language, contentRepository, userManager).GetItems();

                var currentBasket = Basket.GetCurrentBasket(new EpiUserManager(), new EpiBasketRepository());
                // The collected items are not added to the basket directly. A temporary basket is
                // created against the current basket instead, and GetLatestTransactionFancytree
                // and GetBasketBriefDetails then read that temporary basket.
                TemporaryBasketManager.CreateTemporaryBasket(currentBasket, items, settingsManager, userManager, new EpiValidator(), itemManager);
            }
            catch (CultureMappingNotFoundException ex)
            {
                // A missing culture mapping becomes HTTP 412 with a localized message. The
                // unmapped culture's English name is filled into that message, or left empty when
                // the culture is null. Any other exception propagates to the caller.
                return CreateErrorResponse(HttpStatusCode.PreconditionFailed,
                    string.Format(dictionary.Lookup(TranslationDictionaryDomain.ShowTransaction, "cultureMappingNotFound"), ex.UnmappedCulture?.EnglishName));
            }
            // An empty string tells the client that the temporary basket was created.
            return string.Empty;
        }

        private string CreateErrorResponse(HttpStatusCode statusCode, string body)
        {
            // The caller returns the body, and these settings change only the status code and
            // content type of that response.
            Context.Response.StatusCode = (int)statusCode;
            Context.Response.ContentType = "application/json; charset=utf-8";
            // Without this setting, IIS could replace the JSON error body with its own custom
            // error page for the 412 status.
            Context.Response.TrySkipIisCustomErrors = true;
            return body;
        }

        [WebMethod(EnableSession = true)]
        public void RetryProjectCreation(Guid scProjectId)
        {
            var repository = new EpiProjectRepository();
            var temporaryProject = repository.FindTemporaryProject(scProjectId);
            // Retrying works only on projects that are still temporary. An unknown id throws
            // instead of returning silently.
            if (temporaryProject == null)
            {
                throw new InvalidOperationException($"Project requested to be re-created was not found. Project ID: {scProjectId}.");
            }

            // As in SetReimportStatusOnDocument, the connector configuration is checked before the
            // un-awaited background task is started.
            var apiManager = ApiManager.CreateApiManager(new EpiTranslationSettingsManager(), new EpiserverEnvironment());
            if (apiManager == null)
                throw new ConnectorNotConfiguredException();

            Task.Run(async () =>
            {
                await temporaryProject.RetryProjectCreation(new EpiProjectRepository(), apiManager, new EpiItemManager(contentRepository));
            });
        }

        private static bool DoesLanguageMappingExist(string language)
        {
            // Reads the settings on every call and compares the CMS language names as exact
            // strings.
            return new EpiSettingsRepository().GetSettings().CultureMappings.Any(x => x.CmsLanguage.Name == language);
        }

        private BasketTreeItemPoco MapBasketItemToPoco(BasketItem item)
        {
            // Invalid items are reported as not valid, with their error code and description.
            // Valid items are reported as valid, and the only CMS code they keep is Expired; every
            // other CMS code is reported as 0. An item that is neither type keeps a null result.
            TreeItemValidationResult validationResult = null;
            var invalidBasketItem = item as InvalidBasketItem;
            if (invalidBasketItem != null)
            {
                var validationErrorItem = invalidBasketItem;
                validationResult = new TreeItemValidationResult(false, (int)validationErrorItem.ErrorCode, validationErrorItem.ErrorDescription);
            }
            if (item is ValidBasketItem)
            {
                int errorCode = item.CmsValidationErrorCode == CmsValidationErrorCode.Expired ? (int)item.CmsValidationErrorCode : 0;
                validationResult = new TreeItemValidationResult(true, errorCode, string.Empty);
            }
            var url = string.Empty;

            // Loads the latest content version, then turns its ContentGuid back into a reference
            // through PermanentLinkUtility. The Url stays empty when that lookup finds nothing.
            var permanentLink =
                contentRepository.GetLatestContent(item.Id.ToContentReference(), item.Language, true).
                    ContentGuid;
            var urlResolver = ServiceLocator.Current.GetInstance<UrlResolver>();
            var contentReference = PermanentLinkUtility.FindContentReference(permanentLink);
            if (contentReference != null)
            {
                
                // The URL is resolved in Edit context mode, so it points at the edit view of the
                // item's language.
                url = urlResolver.GetUrl(contentReference, item.Language,
                    new VirtualPathArguments {ContextMode = ContextMode.Edit});
            }
                return new BasketTreeItemPoco
                {
                    Id = item.Id,
                    ValidationResult = validationResult,
                    Fields = item.FieldMetadatas.Select(metadata => metadata.Name).ToList(),
                    Name = item.Name,
                    Language = item.Language,
                    Path = item.Path,
                    Version = item.Version.ToString(),
                    WordCount = item.CalculateWordCount(new EpiItemManager(contentRepository)),
                    Url = url
                };
        }

        private BasketTreeItemPoco MapTemporaryBasketItemToPoco(BasketItem item)
        {
            // Validity comes straight from the item's CMS fields, so every CMS error code is
            // passed through, not just Expired. No description is included.
            var validationResult = new TreeItemValidationResult(item.CmsValid, (int)item.CmsValidationErrorCode, string.Empty);
            var url = "";

            var permanentLink =
                contentRepository.GetLatestContent(item.Id.ToContentReference(), item.Language, true).
                    ContentGuid;
            var urlResolver = ServiceLocator.Current.GetInstance<UrlResolver>();
            var contentReference = PermanentLinkUtility.FindContentReference(permanentLink);
            if (contentReference != null)
            {
                url = urlResolver.GetUrl(contentReference, item.Language,
                    new VirtualPathArguments {ContextMode = ContextMode.Edit});
            }

            return new BasketTreeItemPoco
            {
                ValidationResult = validationResult,
                Fields = item.FieldMetadatas.Select(metadata => metadata.Name).ToList(),
                Id = item.Id,
                Name = item.Name,
                Language = item.Language,
                Path = item.Path,
                Version = item.Version.ToString(),
                Url = url,
            };
        }

        private IEnumerable<ProjectPoco> MapProjectsToPocos(IEnumerable<Connectors.Core.Project.Project> orders)
        {
            var list = new List<ProjectPoco>();
            foreach (var order in orders)
            {
                // Created is formatted with the "g" short date-and-time pattern of the current
                // culture. CreatedDatetime keeps the raw value, and the "created" sort uses that
                // field.
                list.Add(new ProjectPoco
                {
                    CynevexUrl = order.Url.ToString(),
                    EpiProjectId = order.Id,
                    LwProjectId = order.CynevexId,
                    Created = order.Created.ToString("g"),
                    CreatedDatetime = order.Created,
                    StatusName = order.Status.ToString(),
                    StatusDescription = GetProjectStatusDescription(order.Status),
                    ProjectName = order.Metadata.Title,
                    CreatedBy = order.Metadata.Owner.FullName,
                    WordCount = order.WordsNumber,
                    Exception = order.Status == ProjectStatus.HasError ? order.ErrorMessage : string.Empty,
                });
            }

            return list;
        }

        private string GetProjectStatusDescription(ProjectStatus status)
        {
            var dictionary = new EpiTranslationDictionary();
            // Each status maps to a fixed dictionary key in the Status domain. A status without a
            // case gets an empty description.
            switch (status)
            {
                case ProjectStatus.OnGoing:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "project/inProgress");
                case ProjectStatus.Finished:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "project/finished");
                case ProjectStatus.Cancelled:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "project/cancelled");
                case ProjectStatus.HasError:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "project/haserror");
                default:
                    return string.Empty;
            }
        }

        private IEnumerable<ProjectPoco> MapTemporaryProjectsToPocos(IEnumerable<TemporaryProject> orders)
        {
            var list = new List<ProjectPoco>();
            foreach (var order in orders)
            {
                // Temporary projects have only two states: failed, or still being created.
                var temporaryProjectStatus = order.HasError ? TemporaryProjectStatus.HasError : TemporaryProjectStatus.OnGoing;
                // No URL or external project id is set here, so those properties keep their
                // defaults for temporary projects.
                list.Add(new ProjectPoco
                {
                    EpiProjectId = order.Id,
                    Created = order.Created.ToString("g"),
                    CreatedDatetime = order.Created,
                    StatusDescription = GetTemporaryProjectStatusDescription(temporaryProjectStatus),
                    ProjectName = order.Metadata.Title,
                    CreatedBy = order.Metadata.Owner.FullName,
                    WordCount = order.WordsNumber,
                    StatusName = temporaryProjectStatus.ToString(),
                    Exception = order.HasError ? order.ErrorMessage : string.Empty,
                });
            }

            return list;
        }

        private string GetTemporaryProjectStatusDescription(TemporaryProjectStatus status)
        {
            var dictionary = new EpiTranslationDictionary();
            switch (status)
            {
                case TemporaryProjectStatus.OnGoing:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "temporaryproject/undercreation");
                case TemporaryProjectStatus.HasError:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "temporaryproject/failed");
                default:
                    return string.Empty;
            }
        }

        private string SerializeOrders(IEnumerable<ProjectPoco> orders)
        {
            // The limit and offset parameters must be present and must be integers, because
            // Int32.Parse throws on a missing or malformed value.
            int limit = Int32.Parse(Context.Request.QueryString["limit"]);
            int offset = Int32.Parse(Context.Request.QueryString["offset"]);
            string order = Context.Request.QueryString["order"];
            string search = Context.Request.QueryString["search"];
            string sort = Context.Request.QueryString["sort"];

            // The search is case-insensitive on the status, project name and owner, and it also
            // matches the project id text. For example, "abc" matches a project named "My ABC
            // site". A null project name is skipped rather than dereferenced.
            var filteredOrders = orders.Where(poco =>
                String.IsNullOrEmpty(search) || poco.StatusDescription.ToLower().Contains(search.ToLower())
                                             || (!String.IsNullOrEmpty(poco.ProjectName) &&
                                                 poco.ProjectName.ToLower().Contains(search.ToLower()))
                                             || poco.CreatedBy.ToLower().Contains(search.ToLower())
                                             || poco.LwProjectId.ToString().Contains(search.ToLower())).ToList();
            // With no sort parameter the incoming order is kept. An unrecognised sort value also
            // leaves the filtered list in its original order.
            if (!String.IsNullOrEmpty(sort))
            {
                switch (sort.ToLower())
                {
                    case "lwprojectid":
                        filteredOrders = filteredOrders.OrderByDescending(p => p.LwProjectId).ToList();
                        break;
                    case "statusdescription":
                        filteredOrders = filteredOrders.OrderBy(p => p.StatusDescription).ToList();
                        break;
                    case "projectname":
                        filteredOrders = filteredOrders.OrderBy(p => p.ProjectName).ToList();
                        break;
                    case "createdby":
                        filteredOrders = filteredOrders.OrderBy(p => p.CreatedBy).ToList();
                        break;
                    case "wordcount":
                        filteredOrders = filteredOrders.OrderBy(p => p.WordCount).ToList();
                        break;
                    case "created":
                        filteredOrders = filteredOrders.OrderBy(p => p.CreatedDatetime).ToList();
                        break;
                    case "projectid":
                        filteredOrders = filteredOrders.OrderBy(p => p.Created).ToList();
                        break;
                }

                // "desc" reverses whatever order the switch produced. It is ignored when no sort
                // value is given.
                if (!String.IsNullOrEmpty(order) && order == "desc")
                {
                    filteredOrders.Reverse();
                }
            }

            // Total counts the filtered rows before paging. For example, 25 matches with offset 20
            // and limit 10 give a total of 25 and 5 rows.
            var t = new { total = filteredOrders.Count, rows = filteredOrders.Skip(offset).Take(limit) };

            return t.JsonSerialize(false);
        }

        private AssignmentPoco MapAssignmentToPoco(Assignment assignment)
        {
            // Language names are shown from the CMS language names of the source and target
            // mappings. The mappings' own cultures are passed on to build the document links.
            return new AssignmentPoco
            {
                CynevexId = assignment.CynevexId,
                SourceLanguage = LanguageHelper.GetLanguageDisplayName(assignment.SourceLanguageMapping.CmsLanguage.Name),
                TargetLanguage = LanguageHelper.GetLanguageDisplayName(assignment.TargetLanguageMapping.CmsLanguage.Name),
                StatusDescription = GetAssignmentStatusDescription(assignment.Status),
                StatusName = assignment.Status.ToString(),
                Documents = assignment.TranslatedItems.Select(i => MapTranslatedItemToDocumentPoco(i, assignment.SourceLanguageMapping.CynevexLanguage, assignment.TargetLanguageMapping.CynevexLanguage)).ToList(),
                Error = assignment.ErrorMessage,
            };
        }

        private string GetAssignmentStatusDescription(AssignmentStatus status)
        {
            var dictionary = new EpiTranslationDictionary();
            switch (status)
            {
                case AssignmentStatus.OnGoing:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "assignment/inProgress");
                case AssignmentStatus.Finished:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "assignment/finished");
                case AssignmentStatus.Cancelled:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "assignment/cancelled");
                case AssignmentStatus.HasError:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "assignment/exception");
                default:
                    return string.Empty;
            }
        }

        private DocumentPoco MapTranslatedItemToDocumentPoco(TranslatedItem translatedItem, System.Globalization.CultureInfo sourceLanguage, System.Globalization.CultureInfo targetLanguage)
        {
            // The source culture is mapped back to its CMS language through LanguageHelper. The
            // target culture is passed to GetEditUrl as it is.
            var cynevexLanguage = sourceLanguage;
            var cultureMapping = LanguageHelper.GetCmsLanguageByCynevexCulture(cynevexLanguage);
            var cmsLanguage = cultureMapping.CmsLanguage;

            // Both links point at the same content id. ItemPath uses the version in
            // SourceItemReferenceId, and TranslatedItemPath uses the version in
            // ImportedItemReferenceId.
            return new DocumentPoco
            {
                StatusDescription = GetTranslatedItemStatusDescription(translatedItem.Status),
                StatusName = translatedItem.Status.ToString(),
                Exception = translatedItem.Status == TranslatedItemStatus.Exception || translatedItem.Status == TranslatedItemStatus.TranslationCancelled ? translatedItem.ErrorMessage : string.Empty,
                ItemPath = GetEditUrl(translatedItem.ItemId.ToContentReference(), cmsLanguage, translatedItem.SourceItemReferenceId),
                TranslatedItemPath = GetEditUrl(translatedItem.ItemId.ToContentReference(), targetLanguage, translatedItem.ImportedItemReferenceId),
                DocumentId = translatedItem.DocumentId,
            };
        }

        private string GetTranslatedItemStatusDescription(TranslatedItemStatus status)
        {
            var dictionary = new EpiTranslationDictionary();
            switch (status)
            {
                case TranslatedItemStatus.Translating:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "translateditem/translating");
                case TranslatedItemStatus.TranslationCancelled:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "translateditem/translationcancelled");
                case TranslatedItemStatus.Imported:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "translateditem/imported");
                case TranslatedItemStatus.ReImported:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "translateditem/reimported");
                case TranslatedItemStatus.Exception:
                    return dictionary.Lookup(TranslationDictionaryDomain.Status, "translateditem/exception");
                default:
                    return string.Empty;
            }

        }

        private static string GetEditUrl(EPiServer.Core.ContentReference originalContentReference, CultureInfo language, int? workId)
        {
            var resolver = ServiceLocator.Current.GetInstance<EditUrlResolver>();
            // A work id selects one version of the content. For example, ID 42 with workId 7 links
            // to version 7 of item 42, while a null work id links to the reference as given.
            var contentReference = workId != null
                ? new EPiServer.Core.ContentReference(originalContentReference.ID, workId.Value, originalContentReference.ProviderName)
                : originalContentReference;
            return resolver.GetEditViewUrl(contentReference, new EditUrlArguments { Language = language }).ToString();
        }

        private List<AssignmentPoco> MapTemporaryProjectInfoToAssignmentsPoco(Guid projectId)
        {
            var repository = new EpiProjectRepository();
            var temporaryProject = repository.FindTemporaryProject(projectId);
            // Returns an empty list when the temporary project is unknown or has no items, so
            // First() below always finds an item.
            if (temporaryProject?.Items == null || !temporaryProject.Items.Any())
            {
                return new List<AssignmentPoco>();
            }

            var list = new List<AssignmentPoco>();
            // Builds one assignment for each target language. For example, 2 target languages and
            // 3 items give 2 assignments with 3 documents each.
            foreach (var language in temporaryProject.Metadata.TargetLanguages)
            {
                var targetCulture = LanguageHelper.GetCultureMappingBySourceName(language);
                // The source language is taken from the first item, so every document link is
                // built in that item's language.
                var sourceCulture = LanguageHelper.GetCultureMappingBySourceName(temporaryProject.Items.First().Language);
                var sourceLanguageMapping = LanguageHelper.GetLanguageDisplayName(sourceCulture.CmsLanguage.Name);
                var targetLanguageMapping = LanguageHelper.GetLanguageDisplayName(targetCulture.CmsLanguage.Name);
                var temporaryProjectStatus = temporaryProject.HasError ? TemporaryProjectStatus.HasError : TemporaryProjectStatus.OnGoing;
                // The projection is lazy. It runs once, when ToList builds the Documents list
                // below.
                var temporaryItemPocos = temporaryProject.Items.Select(
                    item => new DocumentPoco
                    {
                        StatusDescription = GetTemporaryProjectStatusDescription(temporaryProjectStatus),
                        StatusName = temporaryProjectStatus.ToString(),
                        ItemPath = GetEditUrl(item.Id.ToContentReference(), sourceCulture.CmsLanguage, item.Version)
                    });

                var assignmentPoco = new AssignmentPoco
                {
                    SourceLanguage = sourceLanguageMapping,
                    TargetLanguage = targetLanguageMapping,
                    StatusDescription = GetTemporaryProjectStatusDescription(temporaryProjectStatus),
                    StatusName = temporaryProjectStatus.ToString(),
                    Documents = temporaryItemPocos.ToList(),
                };
                list.Add(assignmentPoco);
            }

            return list;
        }
    }
}
