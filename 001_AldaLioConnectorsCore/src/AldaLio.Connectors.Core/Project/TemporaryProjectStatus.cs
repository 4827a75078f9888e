/*
 * Lists the states of a temporary project, and each Description attribute holds a dictionary key
 * string rather than readable text.
 */
using System.ComponentModel;

namespace AldaLio.Connectors.Core.Project
{
    public enum TemporaryProjectStatus
    {
        [Description("AldaLio.DictionaryKeys.Status.ProjectState.UnderCreation")] UnderCreation = 0,
        [Description("AldaLio.DictionaryKeys.Status.ProjectState.CreationFailed")] Failed = 10
    }
}
