/*
 * Declares an uploaded document that can be validated asynchronously by id.
 */
using System.Threading;
using System.Threading.Tasks;

namespace AldaLio.Connectors.Core.Api
{
    public interface IDocument
    {
        int Id { get; }

        Task<IValidatedDocument> Validate(CancellationToken cancellationToken);
    }
}
