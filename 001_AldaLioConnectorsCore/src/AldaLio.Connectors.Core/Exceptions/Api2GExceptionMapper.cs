/*
 * Turns exceptions from the translation client into the connector's own exception types.
 * MapToConnectorException passes connector exceptions through unchanged. For anything else it
 * looks up the exception's exact runtime type in a table of factory lambdas, and it wraps any
 * unlisted type in GeneralConnectorException. ArgumentException gets a second step that checks its
 * message.
 */
using System;
using System.Collections.Generic;
using AldaLio.Translation.Client;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class Api2GExceptionMapper : IApi2GExceptionMapper
    {
        /// <summary>
        /// The table is keyed by exact type, so a subclass such as ArgumentNullException finds no
        /// entry and becomes a GeneralConnectorException.
        /// </summary>
        private readonly Dictionary<Type, Func<Exception, ConnectorException>> mappers =
            new Dictionary<Type, Func<Exception, ConnectorException>>()
            {
                {typeof(TranslationCanceledException), (ex) => new TranslationCancelledException(ex)},
                {typeof(AldaLio.Translation.Client.DocumentTooBigException), (ex) => new DocumentTooBigException(ex)},
                {typeof(AldaLio.Translation.Client.ProjectNotFoundException), (ex) => new ProjectNotFoundException(ex)},
                {typeof(UnauthorizedAccessException), (ex) => new KeyRejectedException(ex)},
                {typeof(ServiceNotAvailableException), (ex) => new TranslationAgencyNotAvailableException(ex)},
                {typeof(TranslationException), (ex) => new RecoverableConnectorException(ex)},
                {typeof(TooManyRequestsException), (ex) => new RecoverableConnectorException(ex)},
                {typeof(ArgumentException), MapArgumentException},
            };

        public ConnectorException MapToConnectorException(Exception ex)
        {
            if (ex is ConnectorException connectorEx)
                return connectorEx;

            var type = ex.GetType();
            return mappers.ContainsKey(type) ? mappers[type](ex) : new GeneralConnectorException(ex);
        }

        private static ConnectorException MapArgumentException(Exception e)
        {
            // Guards the table entry so that only a plain ArgumentException reaches the message
            // check below.
            if (e.GetType() != typeof(ArgumentException))
                throw new ArgumentException($"Exception must be a {typeof(ArgumentException).FullName}.", nameof(e));

            // Compares the client's message case-insensitively. Any other ArgumentException is
            // wrapped as a general error.
            if (e.Message.Equals("Deadline must be a future date.", StringComparison.InvariantCultureIgnoreCase))
                return new DeadlineIsInThePastException(e);

            return new GeneralConnectorException(e);
        }
    }
}
