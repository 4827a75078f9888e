/*
 * Declares turning a basket and checkout metadata into temporary projects. The API manager and the
 * demo flag are passed in by the caller. It returns a collection, so one checkout can yield
 * several temporary projects.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Core.Commands
{
    public interface ITemporaryProjectFactory
    {
        Task<IReadOnlyCollection<ITemporaryProject>> CreateTemporaryProject(
            IBasket basket,
            ICheckoutMetadata metadata,
            IApiManager apiManager,
            bool demoMode);
    }
}
