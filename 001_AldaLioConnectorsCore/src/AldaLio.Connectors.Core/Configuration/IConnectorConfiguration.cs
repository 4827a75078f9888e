namespace AldaLio.Connectors.Core.Configuration
{
    /// <summary>
    /// Provides access to API connection configuration.
    /// </summary>
    public interface IConnectorConfiguration
    {
        /// <summary>
        /// Determines whether or not attribute routing should be disabled.
        /// </summary>
        bool IsAttributeRouteMappingDisabled { get; }
    }
}
