/*
 * Asynchronous lock contract: await Enter, which honours the cancellation token, before the
 * guarded work, and call Release after it.
 */
using System.Threading;
using System.Threading.Tasks;

namespace AldaLio.Connectors.Core.Api
{
    public interface ILock
    {
        Task Enter(CancellationToken token);

        void Release();
    }
}
