/*
 * Implements logging with empty methods, so every error, warning, info or debug call is dropped.
 */
using System;

namespace AldaLio.Connectors.Core
{
    public class NullLog : ILog
    {
        public void Error(string message, Exception exception) { }

        public void Warning(string message) { }

        public void Warning(string message, Exception exception) { }

        public void Info(string message) { }

        public void Debug(string message) { }
    }
}
