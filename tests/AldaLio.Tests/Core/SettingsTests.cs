/*
 * Checks what SettingsService hands to the project and language steps of the checkout, and how it
 * checks a culture against the configured language mappings. Each test replaces the fake's
 * settings first. Service builds a new service on the same fake for every call, so it sees
 * whatever cms.Settings holds at that moment.
 */
using System.Globalization;
using System.Linq;
using AldaLio.Connectors.Core.Services.Response;
using AldaLio.Connectors.Core.Services.Settings;
using AldaLio.Connectors.Core.Settings;
using Xunit;
using CynevexItemMapping = AldaLio.Connectors.Core.Settings.CynevexItemMapping;

namespace AldaLio.Tests.Core
{
    public class SettingsTests
    {
        private readonly FakeCms cms = new FakeCms();

        private SettingsService Service() => new SettingsService(cms, null, new ProjectSettingsMapper(), cms);

        [Fact]
        public void ProjectStepOffersOnlyEnabledMappingsPlusTheDemoService()
        {
            // The mappings whose flags are false (8 and 21) are expected to be left out of the
            // step settings.
            cms.Settings = new TestSettings(new[] { FakeCms.English },
                new[] { new CynevexItemMapping(7, "Glossary", true, true), new CynevexItemMapping(8, "Old glossary", false, false) },
                new[] { new CynevexItemMapping(20, "Translation", true, true), new CynevexItemMapping(21, "Proofreading", false, false) });

            var settings = (ProjectStepSettings)((OkResponse)Service().GetProjectStepSettings()).ResponseData;

            var terminology = Assert.Single(settings.TerminologyMappings);
            Assert.Equal(7, terminology.CynevexId);
            Assert.True(terminology.IsDefault);
            // A demo service with id -1 follows the enabled services, even though the settings do
            // not hold it.
            Assert.Equal(new[] { "20:Translation", "-1:Demo service" }, settings.ServiceMappings.Select(s => s.CynevexId + ":" + s.Name));
            // TestSettings passes null for work areas and invoicing accounts, yet the step returns
            // empty lists rather than null.
            Assert.Empty(settings.WorkAreaMappings);
            Assert.Empty(settings.InvoicingAccountMappings);
        }

        [Fact]
        public void LanguageStepAndConfigurationCheckFollowTheLanguageMappings()
        {
            cms.Settings = new TestSettings(new ILanguageMapping[] { FakeCms.English, new AldaLio.Connectors.Core.Settings.LanguageMapping(new CultureInfo("de-DE"), new CultureInfo("de-AT")) }, null, null);

            var languages = ((LanguageMappingResponse)((OkResponse)Service().GetLanguageStepSettings()).ResponseData).LanguageMappings;

            // Mappings keep their order in the settings, each shown as CMS culture to platform
            // culture.
            Assert.Equal(new[] { "en-US>en-GB", "de-DE>de-AT" }, languages.Select(l => l.CmsLanguage.Language + ">" + l.LwLanguage));
            // de-DE is a mapped CMS culture; sv-SE is not, so the check returns a
            // PreconditionFailedResponse with the mapping error text.
            Assert.IsType<OkResponse>(Service().CheckConnectorConfiguration("de-DE"));
            var refusal = Assert.IsType<PreconditionFailedResponse>(Service().CheckConnectorConfiguration("sv-SE"));
            Assert.Equal("Couldn't map the source value 'sv-SE' to a culture.", ((ErrorInformation)refusal.ResponseData).ErrorMessage);
        }
    }
}
