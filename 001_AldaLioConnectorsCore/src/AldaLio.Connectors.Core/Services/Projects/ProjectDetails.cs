/*
 * Immutable bundle of optional project settings, a briefing text and target languages. All values
 * are set only through the constructor. The target language array is stored as the given
 * reference.
 */
namespace AldaLio.Connectors.Core.Services.Projects
{
    public class ProjectDetails
    {
        public ProjectDetails(
            int? workAreaId,
            int? serviceId,
            int? terminologyId,
            int? invoicingAccountId,
            string briefing,
            string[] cmsTargetLanguages)
        {
            this.WorkAreaId = workAreaId;
            this.ServiceId = serviceId;
            this.TerminologyId = terminologyId;
            this.InvoicingAccountId = invoicingAccountId;
            this.Briefing = briefing;
            this.CmsTargetLanguages = cmsTargetLanguages;
        }

        public int? WorkAreaId { get; }

        public int? ServiceId { get; }

        public int? TerminologyId { get; }

        public int? InvoicingAccountId { get; }

        public string Briefing { get; }

        public string[] CmsTargetLanguages { get; }
    }
}
