/*
 * Checks that checkout splits a large basket into several numbered temporary projects against a
 * platform process that the PlatformProcess fixture starts. Through IClassFixture, xUnit creates
 * that fixture once and shares it with every test of the class. The fake CMS is pointed at the
 * process's Uri, so the ApiManager built from it talks to that process.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Commands;
using AldaLio.Tests.Support;
using Xunit;

namespace AldaLio.Tests.Core
{
    public class CheckoutTests : IClassFixture<CheckoutTests.Platform>
    {
        public class Platform : PlatformProcess
        {
            public Platform() : base("key", 0) { }
        }

        private readonly Platform platform;

        public CheckoutTests(Platform platform)
        {
            this.platform = platform;
        }

        [Fact]
        public async Task CheckoutIsSplitIntoNumberedProjectsByThePlatformsDocumentLimit()
        {
            // The platform's limit (data.json) is 50 documents per project.
            var cms = new FakeCms { Endpoint = platform.Uri };
            cms.Settings = new TestSettings(new[] { FakeCms.English }, null, null, cms);
            var apiManager = new ApiManager(TranslationClientLibraryFactory.Create(cms, cms));
            // Builds count valid items of 10 words each plus one non-uploaded item "0". Only the
            // valid ones are expected in projects: basket(101) gives 50 + 50 + 1 items and 101 ×
            // 10 = 1010 words.
            Func<int, Basket> basket = count => new Basket(cms.Editor, Enumerable.Range(1, count).Select(i => (IBasketItem)FakeCms.ValidItem(i.ToString(), 10))
                .Concat(new[] { new NonUploadedBasketItem(FakeCms.NewItem("0"), CmsValidationErrorCode.NoError, true) }).ToList(), cms);
            var metadata = new CheckoutMetadata(cms.Editor) { Title = "Spring" };

            var projects = await new TemporaryProjectFactory().CreateTemporaryProject(basket(101), metadata, apiManager, false);

            // A split adds a two-digit number to each project's title, while the metadata passed
            // in keeps the plain title.
            Assert.Equal(new[] { "Spring 01", "Spring 02", "Spring 03" }, projects.Select(p => p.Metadata.Title));
            Assert.Equal(new[] { 50, 50, 1 }, projects.Select(p => p.Items.Count));
            Assert.Equal(1010, projects.Sum(p => p.WordsNumber));
            Assert.Equal("Spring", metadata.Title);

            // Exactly 50 valid items fit in one project, so there is no split and the title gets
            // no number.
            var single = Assert.Single(await new TemporaryProjectFactory().CreateTemporaryProject(basket(50), metadata, apiManager, false));
            Assert.Equal("Spring", single.Metadata.Title);
            Assert.Equal(50, single.Items.Count);
        }
    }
}
