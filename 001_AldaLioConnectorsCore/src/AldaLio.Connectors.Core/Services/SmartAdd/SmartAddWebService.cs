/*
 * Script-callable web methods that expose the smart-add queries; the base class rejects
 * unauthenticated callers before any of them runs.
 */
using System.Web.Script.Services;
using System.Web.Services;

namespace AldaLio.Connectors.Core.Services.SmartAdd
{
   [ScriptService]
   public class SmartAddWebService : SecureWebService
   {
      private readonly SmartAddService smartAddService;

      public SmartAddWebService(SmartAddService smartAddService)
      {
         this.smartAddService = smartAddService;
      }

      [WebMethod]
      [ScriptMethod]
      public void ChangedItems(string request)
      {
         // The request arrives as a JSON string and is deserialized into the criteria type; this
         // method writes no response body.
         var changedItemsRequest = request.JsonDeserialize<ChangedItemsQueryRequest>();
         smartAddService.ExecuteChangedItemsQuery(changedItemsRequest);
      }

      [WebMethod]
      [ScriptMethod]
      public void MissingItems(string request)
      {
         var missingItemsRequest = request.JsonDeserialize<MissingItemsQueryRequest>();
         smartAddService.ExecuteMissingItemsQuery(missingItemsRequest);
      }

      [WebMethod]
      [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
      public void AddProjectContent(string projectId)
      {
         var request = new AddProjectContentRequest { ProjectId = projectId };
         // Unlike the other two methods, this one takes a plain id string and writes the service's
         // response, BadRequest included, straight to the HTTP response.
         smartAddService.ExecuteAddProjectContentQuery(request).WriteTo(Context.Response);
      }
   }
}
