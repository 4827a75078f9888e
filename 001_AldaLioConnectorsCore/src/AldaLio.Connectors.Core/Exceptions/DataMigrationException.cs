/*
 * Plain exception for data migration failures, carrying only the given message.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class DataMigrationException : Exception
    {
        public DataMigrationException(string message) : base(message)
        {
        }
    }
}
