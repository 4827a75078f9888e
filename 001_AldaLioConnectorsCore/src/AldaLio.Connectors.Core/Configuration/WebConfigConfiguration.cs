using System;
using System.Collections.Specialized;
using System.Web.Configuration;
using AldaLio.Connectors.Core.Basket.Validation.Batched;

namespace AldaLio.Connectors.Core.Configuration
{
    /// <summary>
    /// Implementation of a web.config based configuration.
    /// </summary>
    public class WebConfigConfiguration : IFeatureToggles, IEndpointConfiguration, IBatchedValidationConfiguration, ITestingToggles, IConnectorConfiguration
    {
        /// <summary>
        /// Settings are read on every property access. Keys are prefixed "AldaLio.Features." or
        /// "AldaLio.Config.", for example "AldaLio.Features.EnableSourceToSource". A missing or
        /// unparsable boolean counts as false, except Basket.AllStepsAtOnce, which defaults to
        /// true. Basket.Parallelism defaults to 15 when it is missing or not an integer.
        /// </summary>
        private readonly NameValueCollection appSettings;

        /// <summary>
        /// Takes the settings collection as given; the public constructor passes the web.config app
        /// settings.
        /// </summary>
        internal WebConfigConfiguration(NameValueCollection appSettings)
        {
            this.appSettings = appSettings;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebConfigConfiguration"/> class.
        /// </summary>
        public WebConfigConfiguration() : this(WebConfigurationManager.AppSettings)
        {
        }

        /// <summary>
        /// Gets the key needed to read feature toggling keys from web.config.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Feature toggles key</returns>
        protected string FeatureKey(string key) => $"AldaLio.Features.{key}";

        /// <summary>
        /// Gets the specified setting as a boolean, or falls back false.
        /// </summary>
        /// <param name="featureKey">The feature key.</param>
        /// <returns>Setting value or false</returns>
        protected bool GetBoolOrDefault(string featureKey) => GetBool(featureKey) ?? false;

        /// <summary>
        /// Gets the specified setting as a boolean.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Setting value or null.</returns>
        protected bool? GetBool(string key) => bool.TryParse(appSettings[key], out var value) ? (bool?) value : null;

        /// <summary>
        /// Gets the specified setting as a string.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Setting value may be null.</returns>
        protected string GetStringOrDefault(string key) => appSettings[key];

        /// <summary>
        /// Gets the specified setting as an integer.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Setting value or null.</returns>
        private int? GetInteger(string key) => int.TryParse(appSettings[key], out var value) ? value : (int?) null;

        /// <summary>
        /// Gets the key needed to read configuration keys from web.config.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Configuration key</returns>
        protected string ConfigKey(string key) => $"AldaLio.Config.{key}";

        /// <inheritdoc />
        public Uri Endpoint => AppendSlashIfNecessary(new Uri(appSettings[ConfigKey("Endpoint")] ?? "https://api.translation-service.example/"));

        private static Uri AppendSlashIfNecessary(Uri url)
        {
            if (url == null) return null;

            return url.ToString().EndsWith("/") ? url : new Uri($"{url}/");
        }

        /// <inheritdoc />
        public bool IsSourceToSourceEnabled => GetBoolOrDefault(FeatureKey("EnableSourceToSource"));

        /// <inheritdoc />
        public string HtmlPreviewDropFolder => GetStringOrDefault(FeatureKey("HtmlPreviewDropFolder"));

        /// <inheritdoc />
        public bool IsNewProjectsOverviewEnabled => GetBoolOrDefault(FeatureKey("EnableNewProjectsOverview"));

        /// <inheritdoc />
        public bool IsProjectMockDataEnabled => GetBoolOrDefault(FeatureKey("EnableProjectMockData"));

        /// <inheritdoc />
        public bool IsApiAuthorizationDisabled => GetBoolOrDefault(FeatureKey("DisableApiAuthorization"));

        /// <inheritdoc />
        public bool IsAttributeRouteMappingDisabled => GetBoolOrDefault(ConfigKey("DisableAttributeRouteMapping"));

        /// <inheritdoc />
        public int BatchSize => GetInteger(ConfigKey("Basket.Parallelism")) ?? 15;

        /// <inheritdoc />
        public bool AllStepsAtOnce => GetBool(ConfigKey("Basket.AllStepsAtOnce")) ?? true;
    }
}
