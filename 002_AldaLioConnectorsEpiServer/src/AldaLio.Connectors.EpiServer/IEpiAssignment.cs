/*
 * Extends an assignment with an optional, settable Episerver project id.
 */
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.EpiServer
{
    public interface IEpiAssignment : IAssignment
    {
        int? EpiProjectId { get; set; }
    }
}
