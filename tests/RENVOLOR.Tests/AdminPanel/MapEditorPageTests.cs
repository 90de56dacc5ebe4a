/*
 * Checks two admin features. The terrain editor is rendered with bUnit against a configuration
 * served through a DispatchProxy. After its primary button is clicked, the test expects the routed
 * map to stay selected, terrain data to be written, one save and one success toast. The price test
 * walks ItemPriceCalculator through a table price, a formula price and a formula that does not
 * parse. Persistence answers both as the data source and as each context it hands out, and every
 * context points back to its owner so that all saves are counted in one place.
 */
using System.Reflection;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Pages;
using RENVOLOR.Web.Shared;
using RENVOLOR.Web.Shared.Components.Toast;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The map editor pages of the panel and the shop editor's price.</summary>
public class MapEditorPageTests : BunitContext
{
    [Fact]
    public void TheTerrainEditorOpensTheMapOfTheRouteAndSavesItsTerrain()
    {
        var configuration = new BasicModel.GameConfiguration();
        // Devias is added before Lorencia and has the higher number, so the selected value cannot
        // simply come from the first or the lowest-numbered map.
        var devias = new BasicModel.GameMapDefinition { Id = Guid.NewGuid(), Number = 2, Name = "Devias" };
        configuration.Maps.Add(devias);
        configuration.Maps.Add(new BasicModel.GameMapDefinition { Id = Guid.NewGuid(), Number = 0, Name = "Lorencia" });
        // The proxy both implements IDataSource and derives from Persistence, so the cast through
        // object below reaches its configuration and save counter.
        var source = DispatchProxy.Create<IDataSource<GameConfiguration>, Persistence>();
        var persistence = (Persistence)(object)source;
        persistence.Configuration = configuration;
        this.Services.AddToasts();
        this.Services.AddSingleton(source);

        var page = this.Render<EditTerrain>(p => p.Add(e => e.SelectedMapId, devias.Id));
        // The click runs the save, which the asserts show fills TerrainData and calls
        // SaveChangesAsync exactly once.
        page.Find("button.btn-primary").Click();

        Assert.Equal(devias.Id.ToString(), page.Find("select").GetAttribute("value"));
        Assert.NotNull(devias.TerrainData);
        // The count sits on the data source even though the save went through a context, because
        // each context forwards its increment to its Owner.
        Assert.Equal(1, persistence.Saves);
        Assert.Equal(ToastLevel.Success, Assert.Single(this.Services.GetRequiredService<IToastService>().Toasts).Level);
    }

    [Fact]
    public void TheShopPriceFollowsTheLevelTableTheFormulaAndTheQuantity()
    {
        var price = new BasicModel.ItemPriceDefinition { BasePriceFormula = "(level + 1) * 3000000 * 10", QuantityScaling = ItemPriceQuantityScaling.Quantity };
        price.PricePerLevel.Add(new BasicModel.ItemLevelPrice { Level = 1, Price = 500 });
        var bundle = new Item { Definition = new ItemDefinition { Value = 1, PriceDefinition = price }, Level = 2, Durability = 2 };
        var calculator = new ItemPriceCalculator();

        // Level 2 has no table entry, so the formula gives (2 + 1) * 3000000 * 10 = 90,000,000,
        // and quantity scaling by the durability of 2 doubles that to 180,000,000.
        Assert.Equal(180_000_000, calculator.CalculateFinalBuyingPrice(bundle));
        bundle.Level = 1;
        // Level 1 is in the table, so its 500 is used instead of the formula and doubled by the
        // quantity to 1000.
        Assert.Equal(1000, calculator.CalculateFinalBuyingPrice(bundle));
        price.BasePriceFormula = "level +";
        bundle.Level = 3;
        // Level 3 again falls back to the formula, which no longer parses, so the calculator
        // throws instead of returning a price.
        Assert.Throws<InvalidOperationException>(() => calculator.CalculateFinalBuyingPrice(bundle));
    }

    /// <summary>A configuration source and its context which count the saves.</summary>
    public class Persistence : DispatchProxy
    {
        public GameConfiguration Configuration { get; set; } = null!;

        public int Saves { get; private set; }

        /// <summary>
        /// Set only on the proxies made by CreateContext; SaveChangesAsync increments the owner's
        /// count, so saves are expected only through a context.
        /// </summary>
        private Persistence? Owner { get; set; }

        /// <summary>
        /// Calls are routed by member name, and the HasChanges getter arrives as get_HasChanges.
        /// Any other member throws, so an unexpected call fails the test.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod?.Name switch
        {
            nameof(IDataSource<GameConfiguration>.GetOwnerAsync) => ValueTask.FromResult(this.Configuration),
            nameof(IDataSource.GetContextAsync) => ValueTask.FromResult(this.CreateContext()),
            nameof(IContext.SaveChangesAsync) => ValueTask.FromResult(++this.Owner!.Saves > 0),
            "get_" + nameof(IContext.HasChanges) => false,
            nameof(IDisposable.Dispose) => null,
            _ => throw new NotSupportedException(targetMethod?.Name),
        };

        /// <summary>
        /// Builds a new proxy of this same class as an IContext and links it back to this instance
        /// through Owner.
        /// </summary>
        private IContext CreateContext()
        {
            var context = Create<IContext, Persistence>();
            ((Persistence)(object)context).Owner = this;
            return context;
        }
    }
}
