/*
 * Builds an anonymous object tree for a website guide: money caps, creatable classes, helper,
 * inventory, vault, party bonus and VIP settings, and a capped cash shop catalogue. Optional
 * plug-in configurations that are null or disabled become null sections or empty arrays rather
 * than errors. ShopProducts filters packages and products lazily and is also usable by other code
 * in the assembly. Catalog reads at most one product past its cap, so it can flag truncation
 * without enumerating the whole shop.
 */
using System.Globalization;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.MuHelper;
using RENVOLOR.GameLogic.PlugIns.GameplayRules;
using RENVOLOR.GameLogic.PlugIns.Vip;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Projects server settings and the cash shop catalogue for the website guide.</summary>
public static class WebsiteServerGuideProjection
{
    /// <summary>
    /// Cap on catalogue rows returned. Catalog reads one more product than this so it can detect
    /// truncation.
    /// </summary>
    private const int MaximumCatalogProducts = 100;
    /// <summary>
    /// Used as a general cap, not only for classes: creatable classes, the generation walk in
    /// MasterTier, VIP levels, and offers per VIP level.
    /// </summary>
    private const int MaximumClasses = 32;
    /// <summary>
    /// Parties smaller than this report 0 for the different-classes bonus, whatever is configured.
    /// </summary>
    private const int MinimumSetPartySize = 3;
    private const int FullPercentage = 100;

    /// <summary>
    /// Overload without a delivery filter. Passing null makes ShopProducts accept every active
    /// product.
    /// </summary>
    public static object Build(
        GameConfiguration configuration, MuHelperConfiguration? helper, VipConfiguration? vip,
        MultiVaultConfiguration? vault, RateTuningConfiguration? rates, InventoryExtensionDeliveryConfiguration? inventory) =>
        Build(configuration, helper, vip, vault, rates, null, inventory);

    /// <summary>
    /// Helper reports both the raw MinLevel and GetMinimumLevel(true). Inventory sets are the
    /// smaller of the configured maximum and the hard inventory constant. Vault is emitted only for
    /// a non-null, enabled configuration.
    /// </summary>
    public static object Build(
        GameConfiguration configuration, MuHelperConfiguration? helper, VipConfiguration? vip,
        MultiVaultConfiguration? vault, RateTuningConfiguration? rates, Func<CashShopProduct, bool>? canDeliverShopProduct,
        InventoryExtensionDeliveryConfiguration? inventory) => new {
            configuration.MaximumInventoryMoney,
            configuration.MaximumVaultMoney,
            Classes = Classes(configuration),
            Helper = helper is null ? null : new {
                helper.MinLevel, CharacterLevel = helper.GetMinimumLevel(true), helper.MaxLevel,
                PayIntervalSeconds = helper.PayInterval.TotalSeconds, CostPerStage = helper.CostPerStage
            },
            Inventory = inventory is null ? null : new {
                MaximumAdditionalSets = Math.Min(
                    inventory.MaximumExtensions, (int)InventoryConstants.MaximumNumberOfExtensions)
            },
            Vault = vault is not { Enabled: true } ? null : new {
                vault.DefaultVaultCount, vault.MaxVaultsPerAccount, vault.VipExtraVaults,
                PurchaseExtraVaultCost = vault.PurchaseExtraVaultCost, PurchaseCoinType = vault.PurchaseCoinType.ToString()
            },
            PartyBonuses = PartyBonuses(configuration.MaximumPartySize, rates),
            VipOffers = VipOffers(vip),
            Catalog = Catalog(configuration, canDeliverShopProduct)
        };

    /// <summary>
    /// Lazily yields (package, product) pairs that may be shown, so callers can stop early. Bundles
    /// are all-or-nothing, while single-product packages are filtered product by product.
    /// </summary>
    internal static IEnumerable<(CashShopPackage Package, CashShopProduct Product)> ShopProducts(
        GameConfiguration configuration, Func<CashShopProduct, bool>? canDeliver)
    {
        // A missing cash shop configuration yields nothing.
        foreach (var package in configuration.CashShopConfiguration?.Packages ?? [])
        {
            // Skips packages that are not for sale or whose coin type is not a declared enum
            // value.
            if (!package.IsForSale || !Enum.IsDefined(package.CoinType))
            {
                continue;
            }
            // A product survives only if it has an active item definition and, when a filter is
            // given, the filter accepts it. The query is deferred, so the filter runs during
            // enumeration.
            var products = package.Products.Where(product => product.ItemDefinition is { IsActive: true } && (canDeliver?.Invoke(product) ?? true));
            if (package.IsBundle)
            {
                var items = products.ToArray();
                // A bundle is dropped whole if its price is negative or any product was filtered
                // out. For example, with 3 products and one inactive, 2 != 3, so none of the three
                // is listed.
                if (package.Price < 0 || items.Length != package.Products.Count)
                {
                    continue;
                }
                foreach (var product in items)
                {
                    yield return (package, product);
                }
                continue;
            }
            // Non-bundle products need their own non-negative price. The package price is not
            // checked on this path.
            foreach (var product in products.Where(product => product.Price >= 0))
            {
                yield return (package, product);
            }
        }
    }

    /// <summary>
    /// Active, creatable classes ordered by number, capped at MaximumClasses. HasShield is true if
    /// any attribute combination targets maximum shield or a base maximum-shield value is above 0.
    /// </summary>
    private static object[] Classes(GameConfiguration configuration) => configuration.CharacterClasses
        .Where(item => item.IsActive && item.CanGetCreated).OrderBy(item => item.Number).Take(MaximumClasses)
        .Select(item => new {
            item.Number,
            NameEn = item.Name.GetTranslation(CultureInfo.GetCultureInfo("en"), true),
            NameVi = item.Name.GetTranslation(CultureInfo.GetCultureInfo("vi"), true),
            item.LevelRequirementByCreation,
            HasShield = item.AttributeCombinations.Any(relationship => relationship.TargetAttribute == Stats.MaximumShield)
                || item.BaseAttributeValues.Any(attribute => attribute.Definition == Stats.MaximumShield && attribute.Value > 0),
            MasterTier = MasterTier(configuration, item)
        }).ToArray();

    /// <summary>
    /// Returns the highest master skill rank usable by this class or any later generation. Max over
    /// an empty nullable sequence gives null when no master skill applies.
    /// </summary>
    private static int? MasterTier(GameConfiguration configuration, CharacterClass characterClass)
    {
        var family = new HashSet<CharacterClass>();
        // Follows NextGenerationClass until null, until MaximumClasses entries exist, or until Add
        // returns false on a repeated class, so a cyclic chain still ends.
        for (var current = characterClass; current is not null && family.Count < MaximumClasses && family.Add(current); current = current.NextGenerationClass)
        {
        }
        return configuration.Skills.Where(skill => skill.MasterDefinition is not null && skill.QualifiedCharacters.Any(family.Contains))
            .Select(skill => (int?)skill.MasterDefinition!.Rank).Max();
    }

    /// <summary>
    /// Range(1, max).Skip(1) produces sizes 2 through maximumPartySize. A maximum of 0 or 1 yields
    /// an empty array.
    /// </summary>
    private static object[] PartyBonuses(byte maximumPartySize, RateTuningConfiguration? rates)
    {
        // Configured overrides count only when rate tuning is enabled. Otherwise only the defaults
        // apply.
        var overrides = rates is { Enabled: true } ? rates.PartyExpBonuses : [];
        return Enumerable.Range(1, maximumPartySize).Skip(1).Select(size =>
        {
            // Uses an exact override for the size first. Otherwise it uses the default with the
            // largest PartySize not above it: with defaults for 2 and 4, size 3 takes the entry
            // for 2. With no match, ExpPercent is 100, the bonus is 0, and negative values are
            // clamped to 0.
            var configured = overrides.FirstOrDefault(value => value.PartySize == size)
                ?? RateTuningPlugIn.DefaultPartyExpBonuses.Where(value => value.PartySize <= size).MaxBy(value => value.PartySize);
            return new {
                PartySize = size, ExpPercent = Math.Max(0, configured?.ExpPercent ?? FullPercentage),
                DifferentClassesExpPercent = size >= MinimumSetPartySize ? Math.Max(0, configured?.DifferentClassesExpPercent ?? 0) : 0
            };
        }).ToArray();
    }

    /// <summary>
    /// Empty unless VIP is enabled and VipRules.ValidConfiguration accepts it. Levels without
    /// offers are skipped, and coin types are sent as enum names.
    /// </summary>
    private static object[] VipOffers(VipConfiguration? configuration) => configuration is { Enabled: true } && VipRules.ValidConfiguration(configuration)
        ? configuration.Levels.Where(level => level.Offers.Count > 0).Take(MaximumClasses).Select(level => new {
            level.Id, level.NameEn, level.NameVi, level.ExperiencePercent, level.ZenPercent, level.DailyCoins,
            DailyCoinType = level.DailyCoinType.ToString(),
            Offers = level.Offers.Take(MaximumClasses).Select(offer => new { offer.Days, offer.Price, CoinType = offer.CoinType.ToString() }).ToArray()
        }).ToArray()
        : [];

    private static object Catalog(GameConfiguration configuration, Func<CashShopProduct, bool>? canDeliver)
    {
        // Taking MaximumCatalogProducts + 1 is enough to tell whether more products exist.
        var offers = ShopProducts(configuration, canDeliver).Take(MaximumCatalogProducts + 1).ToArray();
        // Settings is null when there is no cash shop configuration, unlike an empty array for an
        // empty shop. Every row of a bundle shows the bundle's package price rather than the
        // product price.
        return new {
            Settings = configuration.CashShopConfiguration is null ? null : offers.Take(MaximumCatalogProducts).Select(offer => new {
                NameEn = offer.Product.ItemDefinition!.Name.GetTranslation(CultureInfo.GetCultureInfo("en"), true),
                NameVi = offer.Product.ItemDefinition.Name.GetTranslation(CultureInfo.GetCultureInfo("vi"), true),
                offer.Product.ItemLevel, offer.Product.Quantity, offer.Product.Duration.TotalSeconds,
                Price = offer.Package.IsBundle ? offer.Package.Price : offer.Product.Price,
                CoinType = offer.Package.CoinType.ToString(), offer.Package.IsBundle
            }).ToArray(),
            Truncated = offers.Length > MaximumCatalogProducts
        };
    }
}
