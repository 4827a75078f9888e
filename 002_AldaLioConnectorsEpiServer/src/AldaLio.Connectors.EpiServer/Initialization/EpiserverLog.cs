/*
 * Adapts the connector's ILog interface to EPiServer logging, forwarding every call to one logger
 * named "AldaLio.Connector"; Info maps to Information, and the other levels map to the method of
 * the same name.
 */
using System;
using EPiServer.Logging;
using AldaLio.Connectors.Core;

namespace AldaLio.Connectors.EpiServer.Initialization
{
    public class EpiserverLog : ILog
    {
        /// <summary>
        /// The logger is looked up once, when the instance is created.
        /// </summary>
        private readonly ILogger log = LogManager.Instance.GetLogger("AldaLio.Connector");

        public void Error(string message, Exception exception)
        {
            log.Error(message, exception);
        }

        public void Warning(string message)
        {
            log.Warning(message);
        }

        public void Warning(string message, Exception exception)
        {
            log.Warning(message, exception);
        }

        public void Info(string message)
        {
            log.Information(message);
        }

        public void Debug(string message)
        {
            log.Debug(message);
        }
    }
}
