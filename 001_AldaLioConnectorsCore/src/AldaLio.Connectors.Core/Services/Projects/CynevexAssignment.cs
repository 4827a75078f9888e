/*
 * Assignment plus the CynevexId of the stored assignment it was mapped from.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    public class CynevexAssignment : Assignment {
        public int CynevexId { get; set; }
    }
}
