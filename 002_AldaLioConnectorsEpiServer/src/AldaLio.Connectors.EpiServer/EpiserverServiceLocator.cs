/*
 * Resolves services from Episerver's current global service locator.
 */
using EPiServer.ServiceLocation;

namespace AldaLio.Connectors.EpiServer
{
    internal class EpiserverServiceLocator
    {
        public T GetInstance<T>()
        {
            return ServiceLocator.Current.GetInstance<T>();
        }
    }
}
