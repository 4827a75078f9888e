/*
 * Defines the document status keys; TranslatedItemStatusExtensions maps item statuses onto every
 * one of these except NotStarted.
 */
namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    internal static class DocumentStatusKey
    {
        public const string NotStarted = "notStarted";
        public const string Translating = "translating";
        public const string Imported = "imported";
        public const string ReImported = "reImported";
        public const string Error = "error";
        public const string Cancelled = "cancelled";
    }
}
