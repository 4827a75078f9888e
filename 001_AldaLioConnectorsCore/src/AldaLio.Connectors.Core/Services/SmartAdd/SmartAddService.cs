/*
 * Runs smart-add queries that select items and saves the result as the temporary basket. Each
 * entry point asks the factory for a query by a string key and result type, builds criteria from
 * the request, runs it, turns the items into a temporary basket through the basket factory and
 * saves that basket. Every exception is logged through ConnectorContext.Log and rethrown
 * unchanged, so callers still see the original error. Only the project-content query returns a
 * response, and it reports an invalid request as BadRequest instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Services.Projects;
using AldaLio.Connectors.Core.Services.Response;
using AldaLio.Connectors.Core.SmartAdd;

namespace AldaLio.Connectors.Core.Services.SmartAdd
{
   public class SmartAddService
   {
      /// <summary>
      /// Keys the query factory resolves together with the result type requested in each method.
      /// </summary>
      private const string MissingItemsQueryType = "missingItems";
      private const string ChangedItemsQueryType = "changedItems";
      private const string AddProjectContentQueryType = "projectItems";
      private readonly SmartAddQueryFactory smartAddQueryFactory;
      private readonly ITemporaryBasketRepository temporaryBasketRepository;
      private readonly ITemporaryBasketFactory temporaryBasketFactory;
      private readonly IItemIdParser itemIdParser;

      public SmartAddService(
         SmartAddQueryFactory smartAddQueryFactory,
         ITemporaryBasketRepository temporaryBasketRepository,
         ITemporaryBasketFactory temporaryBasketFactory,
         IItemIdParser itemIdParser)
      {
         this.smartAddQueryFactory = smartAddQueryFactory;
         this.temporaryBasketRepository = temporaryBasketRepository;
         this.temporaryBasketFactory = temporaryBasketFactory;
         this.itemIdParser = itemIdParser;
      }

      public void ExecuteMissingItemsQuery(MissingItemsQueryRequest request)
      {
         try
         {
            var query = smartAddQueryFactory.Create<ISet<IItem>>(MissingItemsQueryType);

            // Id parsing and CultureInfo construction sit inside the try, so an unknown language
            // name throws here and is logged and rethrown like query errors.
            var criteria = new MissingItemsQueryCriteria(
               itemIdParser.Parse(request.RootItemId),
               new CultureInfo(request.SourceLanguage),
               new CultureInfo(request.TargetLanguage),
               request.IncludeItemsBeingTranslated);

            var items = query.GetItems(criteria);
            // The whole result set becomes the basket; nothing is returned, so a caller learns of
            // failure only through the exception.
            var temporaryBasket = temporaryBasketFactory.Create(items);

            temporaryBasketRepository.SaveTemporaryBasket(temporaryBasket);
         }
         catch (Exception exception)
         {
            ConnectorContext.Log.Error("Error while executing missing items query.", exception);
            // A bare throw rethrows the same exception with its original stack trace.
            throw;
         }
      }

      public void ExecuteChangedItemsQuery(ChangedItemsQueryRequest request)
      {
         try
         {
            var query = smartAddQueryFactory.Create<ISet<IItem>>(ChangedItemsQueryType);

            // Unlike the missing-items query, only the source language and a start date bound this
            // search.
            var criteria = new ChangedItemsQueryCriteria(
               itemIdParser.Parse(request.RootItemId),
               new CultureInfo(request.SourceLanguage),
               request.StartDate);

            var items = query.GetItems(criteria);
            var temporaryBasket = temporaryBasketFactory.Create(items);

            temporaryBasketRepository.SaveTemporaryBasket(temporaryBasket);
         }
         catch (Exception exception)
         {
            ConnectorContext.Log.Error("Error while executing changed items query.", exception);
            throw;
         }
      }

      public IResponse ExecuteAddProjectContentQuery(AddProjectContentRequest request)
      {
         try
         {
            // Validation runs before any query is created, so an invalid id returns BadRequest
            // without touching the basket.
            if (!request.IsValid())
            {
               return new BadRequestResponse();
            }

            var query = smartAddQueryFactory.Create<ProjectItemsQueryResult>(AddProjectContentQueryType);

            // Guid.Parse cannot fail here because IsValid already required a parseable, non-empty
            // id.
            var criteria = new ProjectItemsQueryCriteria(Guid.Parse(request.ProjectId));
            var items = query.GetItems(criteria);
            // Only Items go into the basket; TotalCount is reported separately to the caller.
            var temporaryBasket = temporaryBasketFactory.Create(items.Items);

            temporaryBasketRepository.SaveTemporaryBasket(temporaryBasket);

            // The body is an anonymous object with a single TotalCount property.
            return new OkResponse(new { TotalCount = items.TotalCount });
         }
         catch (Exception exception)
         {
            ConnectorContext.Log.Error("Error while executing \"add project content\" query.", exception);
            throw;
         }
      }
   }
}
