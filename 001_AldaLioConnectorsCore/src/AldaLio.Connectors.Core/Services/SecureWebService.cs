/*
 * Base for ASMX web services that rejects any unauthenticated caller with HTTP 401 during
 * construction, before a web method runs.
 */
using System.Web;
using System.Web.Services;

namespace AldaLio.Connectors.Core.Services
{
   public abstract class SecureWebService : WebService
   {
      protected SecureWebService()
      {
         if (!User.Identity.IsAuthenticated)
         {
            throw new HttpException(401, "Unauthorized");
         }
      }
   }
}
