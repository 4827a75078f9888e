// The host's part of the site (not the add-on): the CMS admin's "Start now" for a scheduled job.
// GET /standin/jobs/run?name=<job display name or class name> runs the job at once and answers its message (text).
// Administrators only (role WebAdmins or Administrators); others get 401.
using System.Web;
using EPiServer.Security;
using EPiServer.StandIn;

namespace AldaLio.Site
{
    public class RunJobHandler : IHttpHandler
    {
        public bool IsReusable => true;

        public void ProcessRequest(HttpContext context)
        {
            if (!PrincipalInfo.HasAdminAccess)
            {
                context.Response.StatusCode = 401;
                return;
            }
            context.Response.ContentType = "text/plain";
            context.Response.Write(Cms.RunJob(context.Request.QueryString["name"]));
        }
    }
}
