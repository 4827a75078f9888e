namespace AldaLio.Connectors.Core.Basket
{
    using System.Collections.Generic;
    using AldaLio.Connectors.Core.Ids;

    /// <summary>
    /// A temporary <see cref="IBasket"/>.
    /// <para>
    /// The listed items are taken from session (or wherever is used by this connector for session-like storage), and
    /// any changes are thrown away after use.
    /// </para>
    /// <para>
    /// The clear and remove methods only affect this temporary instance. Loading this
    /// basket should be used sparingly, if the use-case does not strictly require session access.
    /// </para>
    /// </summary>
    public sealed class TemporaryBasket : ITemporaryBasket
    {
        /// <summary>
        /// The basket item set. Returns items in insertion order.
        /// </summary>
        private readonly BasketItemSet items;

        /// <summary>
        /// Initializes a new instance of the <see cref="TemporaryBasket"/> class.
        /// </summary>
        /// <param name="items">The list of basket items.</param>
        public TemporaryBasket(IReadOnlyCollection<IBasketItem> items) => this.items = new BasketItemSet(items);

        /// <summary>
        /// Gets the basket items, in insertion order.
        /// </summary>
        public IReadOnlyCollection<IBasketItem> Items => this.items;

        /// <summary>
        /// Removes item from basket.
        /// </summary>
        /// <param name="itemId">The ID of the item.</param> 
        public void RemoveItem(Id itemId) => this.items.RemoveItems(new[] { itemId });

        /// <summary>
        /// Clears the basket.
        /// </summary>
        public void Clear() => this.items.Clear();
    }
}
