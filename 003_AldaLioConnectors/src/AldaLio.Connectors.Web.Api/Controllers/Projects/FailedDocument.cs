/*
 * Document response that adds the error key of a failed item.
 */
namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public class FailedDocument : Document
    {
        public string ErrorKey { get; set; }
    }
}
