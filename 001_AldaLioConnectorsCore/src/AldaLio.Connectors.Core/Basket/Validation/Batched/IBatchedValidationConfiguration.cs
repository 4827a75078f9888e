/*
 * Declares batch size and whether all validation steps run together.
 */
namespace AldaLio.Connectors.Core.Basket.Validation.Batched
{
    public interface IBatchedValidationConfiguration
    {
        int BatchSize { get; }

        bool AllStepsAtOnce { get; } 
    }
}
