/*
 * Assignment response that also carries the assignment's CynevexId.
 */
namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public class CynevexAssignment : Assignment
    {
        public int CynevexId { get; set; }
    }
}
