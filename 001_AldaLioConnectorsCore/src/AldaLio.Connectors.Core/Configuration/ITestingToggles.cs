namespace AldaLio.Connectors.Core.Configuration
{
    /// <summary>
    /// Settings that control the availability of functionality that is explicitly made for testing
    /// purposes, e.g. API test endpoints.
    ///
    /// These features should never be made available on staging and production environments.
    /// </summary>
    public interface ITestingToggles
    {
        /// <summary>
        /// Determines whether or not project mock data can be saved and retrieved from its corresponding
        /// endpoints.
        /// </summary>
        bool IsProjectMockDataEnabled { get; }

        /// <summary>
        /// Determines whether or not API authorization is disabled. 
        /// </summary>
        bool IsApiAuthorizationDisabled { get; }
    }
}
