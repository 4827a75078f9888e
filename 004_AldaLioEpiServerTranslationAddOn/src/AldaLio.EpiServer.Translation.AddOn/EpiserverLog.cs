/*
 * Forwards the connector's error, warning, info and debug messages to the EPiServer logger named
 * "AldaLio Connector", with Warning mapped to Warn.
 */
using AldaLio.Connectors.Core;

namespace AldaLio.EpiServer.Translation.AddOn
{
    public class EpiserverLog : ILog
    {
        /// <summary>
        /// Each instance takes its logger once, at construction.
        /// </summary>
        readonly EPiServer.Logging.Compatibility.ILog log = EPiServer.Logging.Compatibility.LogManager.GetLogger("AldaLio Connector");

        public void Error(string message, System.Exception exception)
        {
            log.Error(message, exception);
        }

        public void Warning(string message)
        {
            log.Warn(message);
        }

        public void Info(string message)
        {
            log.Info(message);
        }

        public void Debug(string message)
        {
            log.Debug(message);
        }
    }
}
