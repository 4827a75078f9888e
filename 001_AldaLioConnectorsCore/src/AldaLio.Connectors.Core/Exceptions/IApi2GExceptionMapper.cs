/*
 * Declares converting any exception into a ConnectorException.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    public interface IApi2GExceptionMapper
    {
        ConnectorException MapToConnectorException(Exception ex);
    }
}
