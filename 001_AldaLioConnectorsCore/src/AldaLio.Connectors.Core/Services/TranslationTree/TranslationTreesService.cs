/*
 * Wraps the trees produced by the factory in an OK response; any exception is logged and rethrown
 * rather than turned into an error response.
 */
using System;
using AldaLio.Connectors.Core.Services.Response;

namespace AldaLio.Connectors.Core.Services.TranslationTree
{
   public class TranslationTreesService
   {
      private readonly ITranslationTreesFactory translationTreesFactory;

      public TranslationTreesService(ITranslationTreesFactory translationTreesFactory)
      {
         this.translationTreesFactory = translationTreesFactory;
      }

      public IResponse GetTranslationTrees()
      {
         try
         {
            return new OkResponse(translationTreesFactory.Create());
         }
         catch (Exception exception)
         {
            ConnectorContext.Log.Error("Error while getting translation trees.", exception);
            throw;
         }
      }
   }
}
