/*
 * Lists project states; each Description holds a dictionary key. InProgress is 0, so a default
 * value is InProgress, and its key ends in Active rather than its member name.
 */
using System.ComponentModel;

namespace AldaLio.Connectors.Core.Project
{
    public enum ProjectStatus
    {
        [Description("AldaLio.DictionaryKeys.Status.ProjectState.Active")]
        InProgress = 0,
        [Description("AldaLio.DictionaryKeys.Status.ProjectState.Success")]
        Success = 1,
        [Description("AldaLio.DictionaryKeys.Status.ProjectState.Cancelled")]
        Cancelled = 2,
        [Description("AldaLio.DictionaryKeys.Status.ProjectState.Error")]
        Error = 3
    }
}
