/*
 * Holds one process-wide log that every connector shares; it discards messages until a real logger
 * is assigned.
 */
namespace AldaLio.Connectors.Core
{
    public static class ConnectorContext
    {
        public static ILog Log { get; set; } = new NullLog();
    }
}
