namespace RENVOLOR.GameLogic.PlayerShopCurrencies;

using System.Collections.Immutable;
using System.Globalization;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Views.PlayerShop;

/// <summary>
/// Helpers for validating, parsing, displaying and executing custom player shop prices.
/// </summary>
public static class ShopPrices
{
    /// <summary>
    /// The highest supported item amount of an item price.
    /// </summary>
    internal const int MaximumItemAmountByte = ushort.MaxValue;

    /// <summary>
    /// The same separator builds and parses numeric tokens, so both sides change together.
    /// </summary>
    private const char TokenSeparator = '/';

    private static readonly ZenShopCurrencyExchange ZenExchange = new();

    private static readonly ItemShopCurrencyExchange ItemExchange = new();

    private static readonly AccountCoinShopCurrencyExchange AccountCoinExchange = new();

    /// <summary>
    /// Name is a localization key. Every Chat alias is accepted, but only the first is shown to
    /// players.
    /// </summary>
    private static readonly IReadOnlyList<(CashShopCoinType CoinType, string Name, string[] Chat, Func<PlayerShopCurrenciesConfiguration, bool> Allowed)> Coins =
    [
        (CashShopCoinType.WCoinC, "ShopCurrencyWCoinC", ["wcoinc", "wcc"], f => f.IsWCoinCAllowed),
        (CashShopCoinType.WCoinP, "ShopCurrencyWCoinP", ["wcoinp", "wcp"], f => f.IsWCoinPAllowed),
        (CashShopCoinType.GoblinPoints, "ShopCurrencyGoblinPoints", ["goblin", "gp"], f => f.IsGoblinPointsAllowed),
    ];

    /// <summary>
    /// Entries must stay unique per item, because lookups take the first match.
    /// </summary>
    private static readonly IReadOnlyList<(ItemIdentifier Item, string[] Chat)> PriceJewels =
    [
        (ItemConstants.JewelOfBless, ["bless", "job"]),
        (ItemConstants.JewelOfSoul, ["soul", "jos"]),
        (ItemConstants.JewelOfChaos, ["chaos", "joc"]),
        (ItemConstants.JewelOfCreation, ["creation", "jocr"]),
        (ItemConstants.JewelOfLife, ["life", "jol"]),
    ];

    /// <summary>
    /// Checks whether the supplied non-Zen price is explicitly allowed.
    /// </summary>
    /// <param name="gameContext">The active game context.</param>
    /// <param name="price">The requested shop price.</param>
    /// <returns><c>true</c>, if the price kind exists in the active, non-ambiguous configuration.</returns>
    public static bool IsAllowed(IGameContext gameContext, ShopPrice price)
    {
        // Zen is accepted even when no configuration is active.
        if (price.Kind == ShopPriceKind.Zen)
        {
            return true;
        }

        var configuration = PlayerShopCurrenciesFeaturePlugIn.GetActiveConfiguration(gameContext);
        if (configuration is null)
        {
            // Without an active configuration, every non-Zen price is rejected.
            return false;
        }

        return price.Kind == ShopPriceKind.Item
            ? configuration.PriceItems.Any(f => ShopPrice.HasSamePriceItem(f, price.PriceItem!))
            : Coins.Any(coin => coin.CoinType == price.CoinType && coin.Allowed(configuration));
    }

    /// <summary>
    /// Gets the configured price item allow-list.
    /// Empty means that non-Zen item prices are rejected.
    /// </summary>
    /// <param name="gameContext">The active game context.</param>
    /// <returns>The allowed price items.</returns>
    public static IReadOnlyList<ItemDefinition> GetAllowedPriceItems(IGameContext gameContext)
    {
        // ToList returns a copy, so callers cannot change the configured list.
        return PlayerShopCurrenciesFeaturePlugIn.GetActiveConfiguration(gameContext)?.PriceItems.ToList() ?? [];
    }

    /// <summary>
    /// Gets the configured CashShop coin allow-list.
    /// </summary>
    /// <param name="gameContext">The active game context.</param>
    /// <returns>The allowed coins.</returns>
    public static IReadOnlyList<CashShopCoinType> GetAllowedCoinTypes(IGameContext gameContext)
    {
        var configuration = PlayerShopCurrenciesFeaturePlugIn.GetActiveConfiguration(gameContext);
        var result = new List<CashShopCoinType>();
        if (configuration is null)
        {
            return [];
        }

        foreach (var coin in Coins.Where(f => f.Allowed(configuration)))
        {
            result.Add(coin.CoinType);
        }

        return result;
    }

    /// <summary>
    /// Gets the maximum supported amount for the specified non-Zen price kind.
    /// </summary>
    /// <param name="gameContext">The active game context.</param>
    /// <param name="kind">The price kind.</param>
    /// <returns>The maximum configured amount.</returns>
    public static int GetMaximumAmount(IGameContext gameContext, ShopPriceKind kind)
    {
        // Without an active configuration, the defaults of a new configuration apply.
        var configuration = PlayerShopCurrenciesFeaturePlugIn.GetActiveConfiguration(gameContext) ?? new PlayerShopCurrenciesConfiguration();
        // Item amounts use the configured value, or 1000 when it is not positive, capped at 65535.
        // Coins default to 1000000, and Zen is bounded only by int.MaxValue.
        return kind switch
        {
            ShopPriceKind.Item => Math.Min(configuration.MaximumItemAmount > 0 ? configuration.MaximumItemAmount : 1000, MaximumItemAmountByte),
            ShopPriceKind.AccountCoin => configuration.MaximumCoinAmount > 0 ? configuration.MaximumCoinAmount : 1000000,
            _ => int.MaxValue,
        };
    }

    /// <summary>
    /// Parses the optional price token for the supplied amount.
    /// </summary>
    /// <param name="gameContext">The active game context.</param>
    /// <param name="text">The optional price text.</param>
    /// <param name="amount">The optional amount.</param>
    /// <param name="price">The parsed price.</param>
    /// <returns><c>true</c>, if the price is valid.</returns>
    public static bool TryParse(IGameContext gameContext, string? text, int amount, out ShopPrice price)
    {
        // The price starts as Zen, so it stays Zen when parsing fails. TryParse does not check the
        // allow-list; IsAllowed does that separately.
        price = new ShopPrice(amount);
        if (string.IsNullOrWhiteSpace(text) || string.Equals(text.Trim(), "zen", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        // Coin aliases are checked before jewel aliases, so an alias listed in both resolves to
        // the coin. Matching ignores case.
        var token = text.Trim();
        var coin = Coins.FirstOrDefault(c => c.Chat.Contains(token, StringComparer.OrdinalIgnoreCase));
        // Coins holds value tuples, so FirstOrDefault yields a default tuple with a null Name when
        // no alias matches; a null Name means "not a coin token".
        if (coin.Name is not null)
        {
            price = new ShopPrice(amount, CoinType: coin.CoinType);
            return true;
        }

        if (TryParseJewelToken(token) is { } identifier)
        {
            // A numeric token is accepted only if that group and number exist in the item
            // configuration.
            var item = gameContext.Configuration.Items.FirstOrDefault(f => f.Group == identifier.Group && f.Number == identifier.Number);
            if (item is not null)
            {
                price = new ShopPrice(amount, item);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Enumerates the chat tokens for all allowed prices.
    /// </summary>
    /// <param name="gameContext">The active game context.</param>
    /// <returns>The allowed chat tokens.</returns>
    public static IEnumerable<string> GetAllowedChatNames(IGameContext gameContext)
    {
        yield return "zen";
        foreach (var item in GetAllowedPriceItems(gameContext))
        {
            var jewel = PriceJewels.FirstOrDefault(f => f.Item == new ItemIdentifier(item.Number, item.Group));
            // Items without a jewel alias get a default tuple with null Chat and fall back to
            // "group/number", e.g. group 12 and number 15 give "12/15", which TryParseJewelToken
            // reads back.
            yield return jewel.Chat?[0] ?? FormattableString.Invariant($"{item.Group}{TokenSeparator}{item.Number}");
        }

        foreach (var coin in GetAllowedCoinTypes(gameContext))
        {
            // First cannot fail here, because GetAllowedCoinTypes only returns types taken from
            // Coins.
            yield return Coins.First(c => c.CoinType == coin).Chat[0];
        }
    }

    /// <summary>
    /// Gets the player-visible name of the supplied price.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="price">The price.</param>
    /// <returns>The currency name.</returns>
    public static string GetCurrencyName(this Player player, ShopPrice price)
    {
        if (price.Kind == ShopPriceKind.Item)
        {
            // The culture is switched only for the name lookup, so the item name comes out in the
            // player's language.
            using (CultureHelper.SetTemporaryCulture(player.Culture))
            {
                return price.PriceItem!.GetNameForLevel(0);
            }
        }

        return price.Kind switch
        {
            ShopPriceKind.AccountCoin => player.GetLocalizedMessage(Coins.First(c => c.CoinType == price.CoinType).Name),
            _ => player.GetLocalizedMessage("ShopCurrencyZen"),
        };
    }

    /// <summary>
    /// Gets the validator and executor for the chosen price.
    /// </summary>
    /// <param name="kind">The price kind.</param>
    /// <returns>The exchange handler.</returns>
    public static IShopCurrencyExchange GetExchange(ShopPriceKind kind)
    {
        return kind switch
        {
            ShopPriceKind.Item => ItemExchange,
            ShopPriceKind.AccountCoin => AccountCoinExchange,
            _ => ZenExchange,
        };
    }

    /// <summary>
    /// Displays the current price choices and amount know-how.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>A task completing when the view is shown.</returns>
    public static async ValueTask ShowAllowedPricesAsync(this Player player)
    {
        // Nothing is shown while the feature has no active configuration.
        if (PlayerShopCurrenciesFeaturePlugIn.GetActiveConfiguration(player.GameContext) is null)
        {
            return;
        }

        var priceItems = GetAllowedPriceItems(player.GameContext);
        var coinTypes = GetAllowedCoinTypes(player.GameContext);
        await player.InvokeViewPlugInAsync<IShowShopCurrenciesPlugIn>(f => f.ShowShopCurrenciesAsync(priceItems, coinTypes)).ConfigureAwait(false);
    }

    /// <summary>
    /// Checks whether the client supports the typed non-Zen shop-price prompts.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns><c>true</c>, if all prompts are available.</returns>
    public static bool SupportsShopCurrencies(this Player player)
    {
        return player.ViewPlugIns.GetPlugIn<IShowShopCurrenciesPlugIn>() is not null;
    }

    private static ItemIdentifier? TryParseJewelToken(string token)
    {
        var jewel = PriceJewels.FirstOrDefault(f => f.Chat.Contains(token, StringComparer.OrdinalIgnoreCase));
        // A default tuple (null Chat) means no jewel alias matched, so the token is tried as
        // "group/number".
        if (jewel.Chat is not null)
        {
            return jewel.Item;
        }

        var parts = token.Split(TokenSeparator);
        // NumberStyles.None rejects signs, spaces and separators, so "12/15" parses but "12/-1" or
        // "12 / 15" does not. The group must fit a byte and the number a short.
        return parts.Length == 2
            && byte.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out var group)
            && short.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out var number)
            ? new ItemIdentifier(number, group)
            : null;
    }
}
