/*
 * Logging sink with error, warning, info and debug levels; every error call carries an exception.
 */
using System;

namespace AldaLio.Connectors.Core
{
    public interface ILog
    {
        void Error(string message, Exception exception);
        void Warning(string message);
        void Warning(string message, Exception exception);
        void Info(string message);
        void Debug(string message);
    }
}
