/*
 * Builds the checkout metadata for a new project from a creation request. From picks an overload
 * by the request's runtime type. Each overload starts from the metadata stored for the current
 * user and overwrites only the fields its kind of request supplies, so every other field keeps its
 * stored value. Demo and raw machine translation requests get a deadline computed from the current
 * time instead of one taken from the request.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    using System;
    using System.Linq;
    using Api;
    using AldaLio.Connectors.Core.Basket;
    using Repository;
    using Core.Settings;

    public partial class CheckoutMetadataMapper : ICheckoutMetadataMapper {
        /// <summary>
        /// Demo deadline offset: a demo request made at 10:00 gets a deadline of 10:02.
        /// </summary>
        private const int DemoProjectTimeOffsetInMinutes = 2;
        /// <summary>
        /// Machine translation deadline offset: a request made at 10:00 gets a deadline of 10:00 on
        /// the next day.
        /// </summary>
        private const int MachineTranslationProjectTimeOffsetInDays = 1;

        private readonly IUserManager userManager;
        private readonly ICheckoutMetadataRepository checkoutMetadataRepository;
        private readonly IConnectorSettingsRepository connectorSettingsRepository;
        private readonly IApiManager apiManager;

        public CheckoutMetadataMapper(
            IUserManager userManager,
            ICheckoutMetadataRepository checkoutMetadataRepository,
            IConnectorSettingsRepository connectorSettingsRepository,
            IApiManager apiManager) {
            this.userManager = userManager;
            this.checkoutMetadataRepository = checkoutMetadataRepository;
            this.connectorSettingsRepository = connectorSettingsRepository;
            this.apiManager = apiManager;
        }

        /// <summary>
        /// ProjectCreationRequest is tested first, then
        /// RawMachineTranslationProjectCreationRequest. Any other request, including null, reaches
        /// the demo overload as whatever the as cast yields.
        /// </summary>
        public ICheckoutMetadata From(BasicProjectCreationRequest request) {
            if (request is ProjectCreationRequest) {
                return this.From(request as ProjectCreationRequest);
            }
            if (request is RawMachineTranslationProjectCreationRequest) {
                return this.From(request as RawMachineTranslationProjectCreationRequest);
            }
            return this.From(request as DemoProjectCreationRequest);
        }

        private ICheckoutMetadata From(ProjectCreationRequest request) {
            var metadata = this.GetMetadata();
            metadata.AccountId = request.InvoicingAccountId;
            metadata.Briefing = request.Briefing;
            metadata.Deadline = request.DeliveryDate;
            metadata.ServiceId = request.ServiceId;
            metadata.TerminologyId = request.TerminologyId;
            metadata.Title = request.Title;
            metadata.WorkAreaId = request.WorkAreaId;
            metadata.TargetLanguages = this.MapTargetLanguages(request.CmsTargetLanguages);
            return metadata;
        }

        private ICheckoutMetadata From(DemoProjectCreationRequest request) {
            var metadata = this.GetMetadata();
            metadata.Title = request.Title;
            metadata.TargetLanguages = this.MapTargetLanguages(request.CmsTargetLanguages);
            // DateTimeOffset.Now carries the server's local time zone offset.
            metadata.Deadline = DateTimeOffset.Now.AddMinutes(DemoProjectTimeOffsetInMinutes);
            return metadata;
        }

        private ICheckoutMetadata From(RawMachineTranslationProjectCreationRequest request) {
            var metadata = this.GetMetadata();
            metadata.Title = request.Title;
            metadata.ServiceId = request.ServiceId;
            metadata.AccountId = request.InvoicingAccountId;
            metadata.TargetLanguages = this.MapTargetLanguages(request.CmsTargetLanguages);
            metadata.Deadline = DateTimeOffset.Now.AddDays(MachineTranslationProjectTimeOffsetInDays);
            // First throws InvalidOperationException if the API returns no terminologies or no
            // work areas; otherwise the first entry of each is used.
            metadata.TerminologyId = this.apiManager.GetAldaLioTerminologies().First().Id;
            metadata.WorkAreaId = this.apiManager.GetAldaLioWorkareas().First().Id;
            return metadata;
        }

        /// <summary>
        /// Looks up the stored metadata for the user that the user manager reports as current;
        /// every overload builds on this result.
        /// </summary>
        private ICheckoutMetadata GetMetadata() {
            var user = this.userManager.GetCurrentUser();
            return this.checkoutMetadataRepository.GetMetadataFor(user);
        }
    }
}
