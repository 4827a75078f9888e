/*
 * Scheduled job that is enabled by default and runs every 15 minutes. It runs the basket
 * validation job built by BasketValidationJobFactory, then reports a fixed completion message.
 */
using EPiServer.DataAbstraction;
using EPiServer.PlugIn;
using EPiServer.Scheduler;
using AldaLio.Connectors.EpiServer.Basket;

namespace AldaLio.Connectors.EpiServer.Jobs
{
    [ScheduledPlugIn(GUID = "4D891A27-29D3-4EFC-A9FF-6705458FD9FB",
        DisplayName = "AldaLio: Validate Baskets",
        Description = "This job checks if content added to the basket is valid and can be accepted by AldaLio.",
        DefaultEnabled = true,
        IntervalType = ScheduledIntervalType.Minutes,
        IntervalLength = 15
    )]
    public class ValidateBaskets : ScheduledJobBase
    {
        public override string Execute()
        {
            // Execute is synchronous, so it blocks on the async Run. GetAwaiter().GetResult()
            // rethrows the original exception rather than an AggregateException, and then no
            // completion message is returned.
            BasketValidationJobFactory.Create().Run().GetAwaiter().GetResult();
            return "Basket validation job has finished.";
        }
    }
}
