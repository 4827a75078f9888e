/*
 * Script-callable JSON endpoint that writes the translation trees response straight to the HTTP
 * response; it needs an authenticated user, since the base constructor throws 401 otherwise.
 */
using System.Web.Script.Services;
using System.Web.Services;

namespace AldaLio.Connectors.Core.Services.TranslationTree
{
   [ScriptService]
   public class TranslationTreesWebService : SecureWebService
   {
      private readonly TranslationTreesService translationTreesService;

      public TranslationTreesWebService(TranslationTreesService translationTreesService)
      {
         this.translationTreesService = translationTreesService;
      }

      [WebMethod]
      [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
      public void GetTranslationTrees()
      {
         translationTreesService.GetTranslationTrees().WriteTo(Context.Response);
      }
   }
}
