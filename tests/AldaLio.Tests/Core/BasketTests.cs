/*
 * Unit tests of the basket flow, run against the in-memory FakeCms: filling a temporary basket
 * from CMS items, reading it back as a tree, committing it into the current user's basket and
 * revalidating that basket. Each test first seeds the fake's validation errors or stored baskets.
 * It then builds the real factories, repositories and services on that fake and asserts on the
 * typed responses or on the baskets the fake stores under the editor's login. xUnit creates a new
 * class instance for each test, so the fake's dictionaries start empty every time.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Commands;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services.Basket;
using AldaLio.Connectors.Core.Services.Response;
using AldaLio.Connectors.Core.Settings;
using Xunit;

namespace AldaLio.Tests.Core
{
    public class BasketTests
    {
        /// <summary>
        /// One fake plays every CMS-side role a constructor asks for, so what one service writes,
        /// such as a saved basket, another reads back.
        /// </summary>
        private readonly FakeCms cms = new FakeCms();

        [Fact]
        public void TemporaryBasketRefusesItemsInAnUnmappedCulture()
        {
            // The fake's default settings map only English (en-US to en-GB), so an item in sv-SE
            // has no culture mapping.
            var swedish = new LanguageMapping(new CultureInfo("sv-SE"), new CultureInfo("sv-SE"));
            var factory = new TemporaryBasketFactory(cms, cms);

            var error = Assert.Throws<CultureMappingNotFoundException>(() => factory.Create(new HashSet<IItem> { FakeCms.NewItem("1", swedish) }));

            // The exception carries the culture of the item that could not be mapped.
            Assert.Equal("sv-SE", error.UnmappedCulture.Name);
        }

        [Fact]
        public void TemporaryBasketKeepsCmsInvalidItemsAndShowsThemAsInvalid()
        {
            // Only item 2 fails CMS validation; Validate returns NoError for any id missing from
            // CmsErrors.
            cms.CmsErrors["2"] = CmsValidationErrorCode.IsExternalContent;
            var repository = new TemporaryBasketRepository(cms);
            repository.SaveTemporaryBasket(new TemporaryBasketFactory(cms, cms).Create(new HashSet<IItem> { FakeCms.NewItem("1"), FakeCms.NewItem("2") }));
            var service = new TemporaryBasketService(repository,
                new BasketTreeBuilder(cms, new TemporaryBasketTreeItemFactory(cms, cms, new BasketItemErrorMapper())), null, null, null);

            // The casts follow the response shape: an OkResponse wrapping a
            // TemporaryBasketResponse. Ordering by Id puts item 1 at index 0 and item 2 at index
            // 1.
            var tree = ((TemporaryBasketResponse)((OkResponse)service.GetTemporaryBasketContent()).ResponseData).Basket
                .Cast<TemporaryBasketTreeItem>().OrderBy(i => i.Id).ToList();

            Assert.Equal(2, tree.Count);
            // The CMS-invalid item stays in the tree but is unselected and carries the text mapped
            // from its error code, while the valid item is selected.
            Assert.True(tree[0].ValidationResult.IsValid);
            Assert.True(tree[0].IsSelected);
            Assert.False(tree[1].ValidationResult.IsValid);
            Assert.False(tree[1].IsSelected);
            Assert.Equal("Content is external.", tree[1].ValidationResult.ErrorDescription);
        }

        [Fact]
        public void CommitMovesOnlyValidItemsThatWereNotExcludedIntoTheUserBasket()
        {
            // Item 3 fails CMS validation and item 2 is removed by hand, so of the three items
            // only item 1 should reach the user basket.
            cms.CmsErrors["3"] = CmsValidationErrorCode.HasEmptyRequiredFields;
            var temporaryBasket = new TemporaryBasketFactory(cms, cms).Create(new HashSet<IItem> { FakeCms.NewItem("1"), FakeCms.NewItem("2"), FakeCms.NewItem("3") });
            temporaryBasket.RemoveItem(new StringId("2"));

            new BasketCommitCommand(new NullLog(), cms, new CurrentUserBasketRepository(cms, cms)).Execute(temporaryBasket);

            // The commit stores the basket through the fake's SaveBasket, keyed by the owner's
            // login "editor".
            var basketItem = Assert.Single(cms.Baskets["editor"].Items);
            Assert.Equal("1", basketItem.Id.ToString());
            Assert.IsType<NonUploadedBasketItem>(basketItem);
            // After the commit the temporary basket is empty, including the rejected item 3.
            Assert.Empty(temporaryBasket.Items);
        }

        [Fact]
        public void RevalidationSendsInvalidItemsBackForUploadKeepingSelectionAndStoredVersion()
        {
            // The rejected item wraps a selected non-uploaded item with stored version 4 and a
            // platform error text; the assertions check that both survive revalidation.
            var rejected = new InvalidBasketItem(
                new NonUploadedBasketItem(new StringId("2"), "Page 2", 1, new StringId("root"), new StringId("page"), CmsValidationErrorCode.NoError,
                    FakeCms.English, true, System.DateTimeOffset.Now, System.DateTimeOffset.Now, 4), "Frame too long");
            cms.SaveBasket(new Basket(cms.Editor, new IBasketItem[] { FakeCms.ValidItem("1", 10), rejected }, cms));
            var service = new BasketService(new CurrentUserBasketRepository(cms, cms), new BasketTreeBuilder(cms, new BasketTreeItemFactory(cms, cms)));

            var response = (BasketResponse)((OkResponse)service.RevalidateBasket()).ResponseData;

            // Of the two items, the valid item 1 counts as valid and the invalid item 2 is sent
            // back to processing instead of counting as failed.
            Assert.Equal(1, response.BasketState.ValidCount);
            Assert.Equal(0, response.BasketState.FailedCount);
            Assert.Equal(1, response.BasketState.ProcessingCount);
            var resent = cms.Baskets["editor"].Items.Single(i => i.Id.ToString() == "2");
            Assert.IsType<NonUploadedBasketItem>(resent);
            Assert.True(resent.IsSelected);
            Assert.Equal(4, resent.DbVersion);
        }
    }
}
