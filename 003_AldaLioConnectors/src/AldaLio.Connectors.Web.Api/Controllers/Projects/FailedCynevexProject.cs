/*
 * CynevexProject response with an added HasError flag.
 */
namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public class FailedCynevexProject : CynevexProject
    {
        public bool HasError { get; set; }
    }
}
