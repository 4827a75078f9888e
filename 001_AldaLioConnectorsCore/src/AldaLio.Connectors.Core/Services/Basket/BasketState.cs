/*
 * Holds the valid, failed and processing counts of selected basket items; the parameterless
 * constructor leaves all three at zero.
 */
namespace AldaLio.Connectors.Core.Services.Basket
{
    public class BasketState
    {
        public int ValidCount { get; }
        public int FailedCount { get; }
        public int ProcessingCount { get; }

        public BasketState(){}

        public BasketState(int validCount, int failedCount, int processingCount)
        {
            ValidCount = validCount;
            FailedCount = failedCount;
            ProcessingCount = processingCount;
        }
    }
}
