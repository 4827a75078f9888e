using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer.Web;
using EPiServer.Web.Routing;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.BasketTree;
using AldaLio.Connectors.Core.DataAnnotations;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Basket;
using AldaLio.Connectors.EpiServer.Business.Entities.Dtos;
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
            var basket = AldaLio.Connectors.Core.Basket.Basket.GetCurrentBasket(new EpiUserManager(), new AldaLio.Connectors.EpiServer.Repository.EpiBasketRepository(contentRepository));
            var basketTreeBuilder = new AldaLio.Connectors.Core.BasketTree.BasketTreeBuilder(
                new EpiImageManager(),
                new AldaLio.Connectors.EpiServer.Basket.EpiBasketTreeHelper(contentRepository, settingsRepository),
                new EpiItemManager(contentRepository));

            var basketStateInfo = new BasketStateInfo
            {
                IsServiceAvaliable = !basket.Items.Any(x => x is InvalidBasketItem b && b.ErrorCode == DocumentValidationErrorCode.DocumentTranslationDisabled),
                HasLanguageMapping = DoesLanguageMappingExist(basket.Language),
                RootItem = basketTreeBuilder.BuildBasketTree(basket.Items),
                TotalDocumentCount = basket.Items.Count,
                ValidDocumentCount = basket.Items.Count(x => x is ValidBasketItem),
                InvalidDocumentCount = basket.Items.Count(x => x is InvalidBasketItem)
            };

            Context.Response.Write(basketStateInfo.JsonSerialize(true));
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, 
            XmlSerializeString = false)]
        public void GetLatestTransactionFancytree()
        {
            var temporaryBasket = TemporaryBasketManager.GetTemporaryBasket(new EpiUserManager());

            var basketTreeBuilder = new AldaLio.Connectors.Core.BasketTree.BasketTreeBuilder(
                new EpiImageManager(), 
                new AldaLio.Connectors.EpiServer.Basket.EpiBasketTreeHelper(contentRepository, settingsRepository), 
                new EpiItemManager(contentRepository));
            var resultJson = (new { d = basketTreeBuilder.BuildTemporaryBasketTree(temporaryBasket.Items) }).JsonSerialize(true);

            Context.Response.Write(resultJson);
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json, 
            XmlSerializeString = false)]
        public string GetAssignments(Guid projectId)
        {
            var repository = new EpiProjectRepository(contentRepository);
            var scProjectInfo = repository.FindProject(projectId);

            if (scProjectInfo == null)
            {
                var poco = MapTemporaryProjectInfoToAssignmentsPoco(projectId);
                return poco.JsonSerialize(false);
            }
            
            if (scProjectInfo.Assignments == null || !scProjectInfo.Assignments.Any())
            {
                return (new List<AssignmentPoco>()).JsonSerialize(false);
            }

            var assignments = scProjectInfo.Assignments.Select(MapAssignmentToPoco);
            return assignments.JsonSerialize(false);
        }

        [WebMethod(EnableSession = true)]
        public void RemoveDocumentFromBasket(string documentId)
        {
            var currentBasket = AldaLio.Connectors.Core.Basket.Basket.GetCurrentBasket(new EpiUserManager(), new AldaLio.Connectors.EpiServer.Repository.EpiBasketRepository(contentRepository));
            currentBasket.RemoveItem(new StringId(documentId));
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public string GetActiveProjects()
        {
            var epiProjectRepository = new EpiProjectRepository(contentRepository);
            var projectsPocos = MapTemporaryProjectsToPocos(epiProjectRepository.GetAllTemporaryProjects());


            var activeProjects = epiProjectRepository.GetAllProjects().Where(project => project.Status == ProjectStatus.InProgress);
            var projectPocos = MapProjectsToPocos(activeProjects);

            var allProjectPocos = projectsPocos.Concat(projectPocos).ToList();

            return SerializeOrders(allProjectPocos);
        }

        [WebMethod(EnableSession = true)]
        public string GetBasketItem(string itemId)
        {
            var basket = AldaLio.Connectors.Core.Basket.Basket.GetCurrentBasket(new EpiUserManager(), new AldaLio.Connectors.EpiServer.Repository.EpiBasketRepository(contentRepository));
            var contentIdWrapper = new StringId(itemId);

            var itemToSerialize = MapBasketItemToPoco(basket.Items.FirstOrDefault(x => x.Id == contentIdWrapper));
            return itemToSerialize.JsonSerialize(true);
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public string GetCompletedProjects()
        {
            var completedProjects = new EpiProjectRepository(contentRepository).GetAllProjects().Where(project => project.Status != ProjectStatus.InProgress);
            return SerializeOrders(MapProjectsToPocos(completedProjects));
        }

        [WebMethod(EnableSession = true)]
        public void SetReimportStatusOnDocument(int assignmentId, int documentId, string projectId, string targetLanguage)
        {
            var opRepo = new EpiProjectRepository(contentRepository);
            var project = opRepo.FindProject(Guid.Parse(projectId));

            var settingsRepository = new EpiConnectorSettingsRepository();
            IConnectorSettings connectorSettings = settingsRepository.GetConnectorSettings();
            if (connectorSettings == null)
            {
                throw new ConnectorNotConfigured();
            }

            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    var itemImporter = new EpiItemImporter(ServiceLocator.Current.GetInstance<global::EPiServer.IContentRepository>(), new UrlSegmentGenerator());
                    var connectionSettings = connectorSettings.ConnectionSettings;
                    var apiManager = new ApiManager(connectionSettings, new EpiserverEnvironment());
                    var documentImporter = new DocumentImporter(apiManager, itemImporter, new EpiItemManager(contentRepository));
                    await project.ReimportDocumentAsync(new EpiProjectRepository(contentRepository), documentImporter, documentId, assignmentId, targetLanguage);
                }
                catch (Exception exc)
                {
                    Core.ConnectorContext.Log.Error($"An error occurred while reimporting the document. Project ID: {projectId}, assignment ID: {assignmentId}, document ID: {documentId}.", exc);
                }
            });
        }

        [WebMethod(EnableSession = true)]
        public void RemoveDocumentsFromTemporaryBasket(string[] documentIds)
        {
            var ttb = TemporaryBasketManager.GetTemporaryBasket(new EpiUserManager());
            foreach (var documentId in documentIds)
            {
                ttb.RemoveItem(new StringId(documentId));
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
            var currentBasket = AldaLio.Connectors.Core.Basket.Basket.GetCurrentBasket(new EpiUserManager(), new AldaLio.Connectors.EpiServer.Repository.EpiBasketRepository(contentRepository));
            if (!includingTemporaryBasket)
            {
                return (new BasketBriefDetails(currentBasket.Items.Count, currentBasket.Language)).JsonSerialize(true);
            }

            var ttb = TemporaryBasketManager.GetTemporaryBasket(new EpiUserManager());
            if (ttb == null || !ttb.Items.Any())
            {
                return (new BasketBriefDetails(currentBasket.Items.Count, currentBasket.Language)).JsonSerialize(true);
            }
            var itemsNumber = currentBasket.CountItemsNumberAfterCommit(ttb);
            var language = currentBasket.Items.Any()
                ? currentBasket.Language 
                : ttb.Language;
            return (new BasketBriefDetails(itemsNumber, language)).JsonSerialize(true);
        }

        [WebMethod(EnableSession = true)]
        public string GetTemporaryBasketItem(string itemId)
        {
            var ttb = TemporaryBasketManager.GetTemporaryBasket(new EpiUserManager());
            var contentIdWrapper = new StringId(itemId);
            var itemToSerialize = MapTemporaryBasketItemToPoco(ttb.Items.FirstOrDefault(x => x.Id == contentIdWrapper));
            if (itemToSerialize.ValidationResult == null)
            {
                itemToSerialize.ValidationResult = new TreeItemValidationResult(true, (int)CmsValidationErrorCode.Valid, string.Empty);
            }

            return itemToSerialize.JsonSerialize(true);
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json,
            XmlSerializeString = true)]
        public string GetCurrentBasket()
        {
            return AldaLio.Connectors.Core.Basket.Basket.GetCurrentBasket(new EpiUserManager(), new AldaLio.Connectors.EpiServer.Repository.EpiBasketRepository(contentRepository)).JsonSerialize(false);
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json,
            XmlSerializeString = false)]
        public string CheckPageSubitems(string pageId, string language)
        {
            return contentRepository.HasDescendants(ContentReference.Parse(pageId), language).JsonSerialize(false);
        }

        [WebMethod(EnableSession = true)]
        public void ClearBasketSession()
        {
            var currentBasket = AldaLio.Connectors.Core.Basket.Basket.GetCurrentBasket(new EpiUserManager(), new AldaLio.Connectors.EpiServer.Repository.EpiBasketRepository(contentRepository));
            currentBasket.ClearAllItems(new EpiProjectMetadataRepositoryFactory());
        }

        [WebMethod(EnableSession = true)]
        public string GetLanguageIconUrl(string languageName)
        {
            return LanguageHelper.GetIconPathForLang(languageName);
        }

        [WebMethod(EnableSession = true)]
        public string TryAddBasketItems(string contentId, bool withChildren, string language)
        {
            if (string.IsNullOrWhiteSpace(contentId))
            {
                throw new ArgumentException(nameof(contentId));
            }

            var settingsRepository = new EpiConnectorSettingsRepository();
            var mapping = LanguageHelper.GetCultureMappingBySourceName(settingsRepository, language);

            if (mapping == null)
            {
                return CreateErrorResponse(HttpStatusCode.PreconditionFailed,
                    string.Format(new EpiTranslationDictionary().Lookup(TranslationDictionaryDomain.ShowTransaction, "cultureMappingNotFound"), language)
                );
            }

            var contentReference = ContentReference.Parse(contentId);
            var items = withChildren
                ? new ItemWithDecendants(contentReference, language, contentRepository, new EpiUserManager(),
                    settingsRepository).GetItems()
                : new SingleItem(contentReference, language, contentRepository, new EpiUserManager(), settingsRepository).GetItems();

            TemporaryBasketManager.CreateTemporaryBasket(
                AldaLio.Connectors.Core.Basket.Basket.GetCurrentBasket(new EpiUserManager(), new AldaLio.Connectors.EpiServer.Repository.EpiBasketRepository(contentRepository)),
                items,
                settingsRepository,
                new EpiUserManager(),
                new EpiValidator());
            return string.Empty;
        }

        private string CreateErrorResponse(HttpStatusCode statusCode, string body)
        {
            Context.Response.StatusCode = (int) statusCode;
            Context.Response.ContentType = "application/json; charset=utf-8";
            Context.Response.TrySkipIisCustomErrors = true;
            return body;
        }

        [WebMethod(EnableSession = true)]
        public void RetryProjectCreation(Guid scProjectId)
        {
            var repository = new EpiProjectRepository(contentRepository);
            var project = repository.FindTemporaryProject(scProjectId);

            if (project == null)
            {
                throw new InvalidOperationException($"Project requested to be re-created was not found. Project ID: {scProjectId}.");
            }

            var connectorSettingsRepository = new EpiConnectorSettingsRepository();
            var connectorSettings = connectorSettingsRepository.GetConnectorSettings();

            if (connectorSettings == null)
            {
                throw new ConnectorNotConfigured();
            }
            var apiManager = new ApiManager(connectorSettings.ConnectionSettings, new EpiserverEnvironment());
            System.Threading.Tasks.Task.Run(async () => await project.RetryProjectCreation(new EpiProjectRepository(contentRepository), apiManager, new EpiConnectorSettingsRepository()));
        }

        private static bool DoesLanguageMappingExist(string language)
        {
            var settingsRepository = new EpiConnectorSettingsRepository();
            var mappings = settingsRepository.GetConnectorSettings().LanguageMappings;
            return mappings.Any(x => x.CmsLanguage.Name == language);
        }

        private BasketTreeItemPoco MapBasketItemToPoco(BasketItem item)
        {
            TreeItemValidationResult validationResult = null;
            var invalid = item as InvalidBasketItem;
            if (invalid != null)
            {
                var inv = invalid;
                validationResult = new TreeItemValidationResult(false, (int)inv.ErrorCode, inv.ErrorDescription);
            }
            if (item is ValidBasketItem)
            {
                var errCodeVal = item.CmsValidationErrorCode == CmsValidationErrorCode.PublishedStatusLost
                    ? (int)CmsValidationErrorCode.PublishedStatusLost
                    : (int)CmsValidationErrorCode.Valid;
                validationResult = new TreeItemValidationResult(true, errCodeVal, string.Empty);
            }

            var url = string.Empty;

            var contentGuid = contentRepository.GetLatestContent(item.Id.ToContentReference(), item.Language.CmsLanguage.Name, true).ContentGuid;
            var routing = ServiceLocator.Current.GetInstance<UrlResolver>();
            var itemReference = PermanentLinkUtility.FindContentReference(contentGuid);
            var itemManager = new EpiItemManager(contentRepository);
            if (itemReference != null)
            {
                var args = new VirtualPathArguments {ContextMode = ContextMode.Preview};
                url = routing.GetUrl(itemReference, item.Language.CmsLanguage.Name, args);
            }

            return new BasketTreeItemPoco
            {
                Id = item.Id,
                ValidationResult = validationResult,
                Fields = item.FieldMetadata.Select(metadata => metadata.Name).ToList(),
                Name = item.Name,
                Language = item.Language.CmsLanguage.Name,
                Path = itemManager.GetItemPath(item),
                Version = item.Version.ToString(CultureInfo.InvariantCulture),
                WordCount = item.CalculateWordCount(),
                Url = url
            };
        }

        private BasketTreeItemPoco MapTemporaryBasketItemToPoco(BasketItem item)
        {
            var validationResult = new TreeItemValidationResult(item.CmsValid, (int)item.CmsValidationErrorCode, string.Empty);

            var url = string.Empty;

            var contentGuid = contentRepository.GetLatestContent(item.Id.ToContentReference(), item.Language.CmsLanguage.Name, true).ContentGuid;
            var routing = ServiceLocator.Current.GetInstance<UrlResolver>();
            var itemReference = PermanentLinkUtility.FindContentReference(contentGuid);
            var itemManager = new EpiItemManager(contentRepository);
            if (itemReference != null)
            {
                var args = new VirtualPathArguments { ContextMode = ContextMode.Preview };
                url = routing.GetUrl(itemReference, item.Language.CmsLanguage.Name, args);
            }

            return new BasketTreeItemPoco
            {
                ValidationResult = validationResult,
                Fields = item.FieldMetadata.Select(metadata => metadata.Name).ToList(),
                Id = item.Id,
                Name = item.Name,
                Language = item.Language.CmsLanguage.Name,
                Path = itemManager.GetItemPath(item),
                Version = item.Version.ToString(CultureInfo.InvariantCulture),
                Url = url
            };
        }

        private IEnumerable<ProjectPoco> MapProjectsToPocos(IEnumerable<IProject> orders)
        {
            var result = new List<ProjectPoco>();
            foreach (var order in orders)
            {
                result.Add(new ProjectPoco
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
                    Exception = order.Status == ProjectStatus.Failed ? order.ErrorMessage : string.Empty
                });
            }
            return result;
        }

        private string GetProjectStatusDescription(ProjectStatus status)
        {
            var translation = new EpiTranslationDictionary();

            switch (status)
            {
                case ProjectStatus.InProgress:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "project/inProgress");
                case ProjectStatus.Delivered:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "project/success");
                case ProjectStatus.Cancelled:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "project/cancelled");
                case ProjectStatus.Failed:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "project/error");
                default:
                    return string.Empty;
            }
        }

        private IEnumerable<ProjectPoco> MapTemporaryProjectsToPocos(IEnumerable<ITemporaryProject> orders)
        {
            var result = new List<ProjectPoco>();
            foreach (var order in orders)
            {
                TemporaryProjectStatus createdProjectStatus = order.HasError ? TemporaryProjectStatus.Failed : TemporaryProjectStatus.UnderCreation;
                result.Add(new ProjectPoco
                {
                    EpiProjectId = order.Id,
                    Created = order.Created.ToString("g"),
                    CreatedDatetime = order.Created,
                    StatusDescription = GetTemporaryProjectStatusDescription(createdProjectStatus),
                    ProjectName = order.Metadata.Title,
                    CreatedBy = order.Metadata.Owner.FullName,
                    WordCount = order.WordsNumber,
                    StatusName = createdProjectStatus.ToString(),
                    Exception = order.HasError ? order.ErrorMessage : string.Empty
                });
            }
            return result;
        }

        private string GetTemporaryProjectStatusDescription(TemporaryProjectStatus status)
        {
            var translation = new EpiTranslationDictionary();

            switch (status)
            {
                case TemporaryProjectStatus.UnderCreation:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "temporaryproject/undercreation");
                case TemporaryProjectStatus.Failed:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "temporaryproject/failed");
                default:
                    return string.Empty;
            }
        }

        private string SerializeOrders(IEnumerable<ProjectPoco> orders)
        {
            var limit = int.Parse(Context.Request.QueryString["limit"]);
            var offset = int.Parse(Context.Request.QueryString["offset"]);
            var order = Context.Request.QueryString["order"];
            var search = Context.Request.QueryString["search"];
            var sort = Context.Request.QueryString["sort"];

            var result = orders.Where(poco =>
                string.IsNullOrEmpty(search) ||
                poco.StatusDescription.ToLower().Contains(search.ToLower()) ||
                (!string.IsNullOrEmpty(poco.ProjectName) && poco.ProjectName.ToLower().Contains(search.ToLower())) ||
                poco.CreatedBy.ToLower().Contains(search.ToLower()) ||
                poco.LwProjectId.ToString().Contains(search.ToLower())).ToList();
            if (!string.IsNullOrEmpty(sort))
            {
                switch (sort.ToLower())
                {
                    case "lwprojectid":
                        result = result.OrderBy(p => p.LwProjectId).ToList();
                        break;
                    case "statusdescription":
                        result = result.OrderBy(p => p.StatusDescription).ToList();
                        break;
                    case "projectname":
                        result = result.OrderBy(p => p.ProjectName).ToList();
                        break;
                    case "createdby":
                        result = result.OrderBy(p => p.CreatedBy).ToList();
                        break;
                    case "wordcount":
                        result = result.OrderBy(p => p.WordCount).ToList();
                        break;
                    case "created":
                        result = result.OrderBy(p => p.CreatedDatetime).ToList();
                        break;
                    case "projectid":
                        result = result.OrderBy(p => p.Created).ToList();
                        break;
                }

                if (!string.IsNullOrEmpty(order) && order == "desc")
                {
                    result.Reverse();
                }
            }
            return (new {total = result.Count, rows = result.Skip(offset).Take(limit)}).JsonSerialize(false);
        }

        private AssignmentPoco MapAssignmentToPoco(IAssignment assignment)
        {
            return new AssignmentPoco
            {
                CynevexId = assignment.CynevexId,
                SourceLanguage = LanguageHelper.GetLanguageDisplayName(assignment.SourceLanguageMapping.CmsLanguage?.Name),
                TargetLanguage = LanguageHelper.GetLanguageDisplayName(assignment.TargetLanguageMapping.CmsLanguage?.Name),
                TargetLanguageName = assignment.TargetLanguageMapping.CmsLanguage?.Name,
                StatusDescription = GetAssignmentStatusDescription(assignment.Status),
                StatusName = assignment.Status.ToString(),
                Documents = assignment.TranslatedItems.Select(i => MapTranslatedItemToDocumentPoco(i, assignment.SourceLanguageMapping.CmsLanguage, assignment.TargetLanguageMapping.CmsLanguage)).ToList(),
                Error = assignment.ErrorMessage
            };
        }

        private string GetAssignmentStatusDescription(AssignmentStatus status)
        {
            var translation = new EpiTranslationDictionary();

            switch (status)
            {
                case AssignmentStatus.InProgress:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "assignment/inProgress");
                case AssignmentStatus.Finished:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "assignment/finished");
                case AssignmentStatus.Cancelled:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "assignment/cancelled");
                case AssignmentStatus.Failed:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "assignment/error");
                default:
                    return string.Empty;
            }
        }

        private DocumentPoco MapTranslatedItemToDocumentPoco(ITranslatedItem translatedItem, CultureInfo cmsSourceLanguage, CultureInfo cmsTargetLanguage)
        {
            return new DocumentPoco
            {
                StatusDescription = GetTranslatedItemStatusDescription(translatedItem.Status),
                StatusName = translatedItem.Status.ToString(),
                Exception = (translatedItem.Status == TranslatedItemStatus.Failed || translatedItem.Status == TranslatedItemStatus.Cancelled) ? translatedItem.ErrorMessage : string.Empty,
                ItemPath = GetEditUrl(translatedItem.ItemId.ToContentReference(), cmsSourceLanguage, translatedItem.SourceItemReferenceId),
                TranslatedItemPath = GetEditUrl(translatedItem.ItemId.ToContentReference(), cmsTargetLanguage, translatedItem.ImportedItemReferenceId),
                DocumentId = translatedItem.DocumentId
            };
        }

        private string GetTranslatedItemStatusDescription(TranslatedItemStatus status)
        {
            var translation = new EpiTranslationDictionary();

            switch (status)
            {
                case TranslatedItemStatus.Preparing:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "translateditem/translating");
                case TranslatedItemStatus.Cancelled:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "translateditem/translationcancelled");
                case TranslatedItemStatus.Imported:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "translateditem/imported");
                case TranslatedItemStatus.ReimportSucceeded:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "translateditem/reimported");
                case TranslatedItemStatus.Failed:
                    return translation.Lookup(TranslationDictionaryDomain.Status, "translateditem/exception");
                default:
                    return string.Empty;
            }
        }

        private static string GetEditUrl(ContentReference originalContentReference, CultureInfo language, int? workId)
        {
            if (language == null)
            {
                return null;
            }
            
            var routing = ServiceLocator.Current.GetInstance<EditUrlResolver>();
            var contentReference = workId.HasValue
                ? new ContentReference(originalContentReference.ID, workId.Value, originalContentReference.ProviderName)
                : originalContentReference;
            var args = new EditUrlArguments {Language = language};
            return routing.GetEditViewUrl(contentReference, args).ToString();
        }

        private List<AssignmentPoco> MapTemporaryProjectInfoToAssignmentsPoco(Guid projectId)
        {
            var repository = new EpiProjectRepository(contentRepository);
            var temporaryProject = repository.FindTemporaryProject(projectId);
            if (temporaryProject?.Items == null || !temporaryProject.Items.Any())
            {
                return new List<AssignmentPoco>();
            }
            var result = new List<AssignmentPoco>();

            foreach (var language in temporaryProject.Metadata.TargetLanguages)
            {
                ILanguageMapping targetMapping = LanguageHelper.GetCultureMappingBySourceName(settingsRepository, language.Name);
                ILanguageMapping sourceMapping =
                    LanguageHelper.GetCultureMappingBySourceName(
                        settingsRepository, temporaryProject.Items.First().Language.CmsLanguage.Name
                    );
                var sourceLanguage = LanguageHelper.GetLanguageDisplayName(sourceMapping.CmsLanguage.Name);
                var targetLanguage = LanguageHelper.GetLanguageDisplayName(targetMapping.CmsLanguage.Name);
                var status = temporaryProject.HasError
                    ? TemporaryProjectStatus.Failed
                    : TemporaryProjectStatus.UnderCreation;
                var assignment = new AssignmentPoco
                {
                    SourceLanguage = sourceLanguage,
                    TargetLanguage = targetLanguage,
                    StatusDescription = GetTemporaryProjectStatusDescription(status),
                    StatusName = status.ToString(),
                    Documents = temporaryProject.Items.Select(item => new DocumentPoco
                    {
                        StatusDescription = GetTemporaryProjectStatusDescription(status),
                        StatusName = status.ToString(),
                        ItemPath = GetEditUrl(item.Id.ToContentReference(), sourceMapping.CmsLanguage, item.Version)
                    })
                    .ToList()
                };
                result.Add(assignment);
            }
            return result;
        }

        private readonly IContentRepository contentRepository = new EpiContentRepository(ServiceLocator.Current.GetInstance<global::EPiServer.IContentLoader>(),
                ServiceLocator.Current.GetInstance<IContentVersionRepository>()
            );
        private readonly IConnectorSettingsRepository settingsRepository = new EpiConnectorSettingsRepository();
    }
}
