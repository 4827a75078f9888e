/*
 * Defines the project status keys; ProjectMapper sets UnderCreation only for temporary projects
 * and uses Error for both kinds.
 */
namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    internal static class ProjectStatusKey
    {
        public const string Error = "error";
        public const string Cancelled = "cancelled";
        public const string InProgress = "inProgress";
        public const string Success = "success";
        public const string UnderCreation = "underCreation";
    }
}
