/*
 * Raised when the connector lacks configuration. Its message comes from the ErrorMessages
 * resources.
 */
namespace AldaLio.Connectors.Core.Exceptions
{
    public class ConnectorNotConfigured : ConnectorException
    {
        public ConnectorNotConfigured() :
            base(ErrorMessages.ErrorMessages.connectorNotConfigured)
        {
        }
    }
}
