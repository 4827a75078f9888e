/*
 * Project extended with a CynevexId and a CynevexUrl.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    public class CynevexProject : Project {
        public int CynevexId { get; set; }
        public string CynevexUrl { get; set; }
    }
}
