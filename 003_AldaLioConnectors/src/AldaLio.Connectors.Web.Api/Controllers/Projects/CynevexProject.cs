/*
 * Project response extended with its CynevexId and CynevexUrl.
 */
namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public class CynevexProject : Project
    {
        public int CynevexId { get; set; }

        public string CynevexUrl { get; set; }
    }
}
