/*
 * Holds an account's id, name and currency. Setters are internal, so only this assembly can change
 * them after construction.
 */
namespace AldaLio.Connectors.Core.MappingItems
{
    public sealed class InvoicingAccount
    {
        internal InvoicingAccount()
        {
        }

        public InvoicingAccount(int id, string name, string currency)
        {
            Id = id;
            Name = name;
            Currency = currency;
        }

        public int Id { get; internal set; }

        public string Name { get; internal set; }

        public string Currency { get; internal set; }
    }
}
