/*
 * Defines the camel-case string keys for assignment status; Failed and Error are separate keys
 * with different values.
 */
namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    internal static class AssignmentStatusKey
    {
        public const string NotStarted = "notStarted";
        public const string Failed = "failed";
        public const string InProgress = "inProgress";
        public const string Finished = "finished";
        public const string Cancelled = "cancelled";
        public const string Error = "error";
    }
}
