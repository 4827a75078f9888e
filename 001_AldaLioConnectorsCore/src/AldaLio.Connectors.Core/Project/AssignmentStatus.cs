/*
 * Lists assignment states; each Description holds a dictionary key for display text. The numbers
 * are not contiguous: Error is 10, not 4, so code that converts integers or iterates ranges must
 * not assume a sequence.
 */
using System.ComponentModel;

namespace AldaLio.Connectors.Core.Project
{
    public enum AssignmentStatus
    {
        [Description("AldaLio.DictionaryKeys.Status.AssignmentStatus.InProgress")]
        InProgress = 1,
        [Description("AldaLio.DictionaryKeys.Status.AssignmentStatus.Finished")]
        Finished = 2,
        [Description("AldaLio.DictionaryKeys.Status.AssignmentStatus.Cancelled")]
        Cancelled = 3,
        [Description("AldaLio.DictionaryKeys.Status.AssignmentStatus.Error")]
        Error = 10
    }
}
