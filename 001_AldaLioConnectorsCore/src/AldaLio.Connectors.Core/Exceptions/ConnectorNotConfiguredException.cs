/*
 * Exception for a connector with no configuration; it carries a fixed support message and uses its
 * own class name as the translation key.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    [Serializable]
    public class ConnectorNotConfiguredException : ConnectorException
    {
        public override string TranslationKey { get; } = nameof(ConnectorNotConfiguredException);

        public ConnectorNotConfiguredException() : base("The connector is not configured. Please contact your administrator for support.")
        {
        }
    }
}
