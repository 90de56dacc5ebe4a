namespace RENVOLOR.GameLogic.PlugIns.GiftCodes;

using System.Collections.Concurrent;
using System.Globalization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

/// <summary>
/// Gift codes which players redeem in game for coins, zen and items: the redeem, the state of the gift code window,
/// the delivery of waiting rewards and the periodic grant of pending coins.
/// </summary>
[PlugIn]
[System.ComponentModel.DataAnnotations.Display(Name = nameof(PlugInResources.GiftCodesPlugIn_Name), Description = nameof(PlugInResources.GiftCodesPlugIn_Description), ResourceType = typeof(PlugInResources))]
[System.Runtime.InteropServices.Guid("6B2E9F41-3C7D-4A85-B1E0-92D4F57A6C13")]
public class GiftCodesPlugIn : IPeriodicTaskPlugIn, IPlayerStateChangedPlugIn, ISupportCustomConfiguration<GiftCodesConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>The interval between two ticks.</summary>
    private static readonly TimeSpan TickInterval = TimeSpan.FromSeconds(20);

    /// <summary>
    /// Every context the tick runs in, by the id of its server (0 for a context that isn't a game server).
    /// </summary>
    private static readonly ConcurrentDictionary<byte, IGameContext> Contexts = new();

    /// <summary>When the next tick runs; the first runs ten seconds after loading.</summary>
    private DateTime _nextTickUtc = DateTime.UtcNow + TimeSpan.FromSeconds(10);

    /// <summary>1 while a tick runs, so one that outlives its interval is not joined by the next.</summary>
    private int _running;

    /// <summary>The engine over the configuration's store: created again when the configuration is replaced.</summary>
    private (GiftCodesConfiguration Configuration, GiftCodeEngine Engine)? _engine;

    /// <inheritdoc cref="ISupportCustomConfiguration{TConfiguration}.Configuration" />
    public GiftCodesConfiguration Configuration { get; set; } = default!;

    /// <inheritdoc/>
    public object CreateDefaultConfig() => new GiftCodesConfiguration();

    /// <summary>Gets the plug-in of the game context the player plays in.</summary>
    /// <param name="gameContext">The game context.</param>
    /// <returns>The plug-in, or null when the context hasn't it.</returns>
    public static GiftCodesPlugIn? Get(IGameContext gameContext)
    {
        // The plug-in is found among the active state-change plug-ins. The result is null when it
        // isn't active in this context.
        return gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<GiftCodesPlugIn>().FirstOrDefault();
    }

    /// <summary>Gets every context the tick of the plug-in has run in.</summary>
    /// <returns>The contexts.</returns>
    public static IReadOnlyCollection<IGameContext> KnownContexts()
    {
        // Distinct lists a context only once, even if it is registered under more than one id.
        return Contexts.Values.Distinct().ToList();
    }

    /// <summary>
    /// The reply of one redeem, as the words of the window and the message.
    /// </summary>
    /// <param name="engine">The engine, for the time zone of a wrong-try lockout or a code not started yet.</param>
    /// <param name="outcome">The result.</param>
    /// <param name="vietnamese">Whether the player's words are Vietnamese.</param>
    /// <param name="itemName">The name in the player's words of a reward item, or null when there is none.</param>
    /// <param name="waiting">Whether the goods of a paying code are waiting because the bag is full.</param>
    /// <returns>The words.</returns>
    public static string ResultText(
        GiftCodeEngine engine,
        GiftCodeOutcome outcome,
        bool vietnamese,
        Func<short, short, string?> itemName,
        bool waiting)
    {
        // Dates use Vietnamese names for Vietnamese players and Australian English names for
        // everyone else.
        var culture = CultureInfo.GetCultureInfo(vietnamese ? "vi" : "en-AU");
        // The kind is set to Utc so that ConvertTimeFromUtc accepts a value stored with a Local or
        // Unspecified kind. In English the format reads like "Mon 3 Feb 14:05".
        string When(DateTime utc) => TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), engine.Clock.TimeZone).ToString("ddd d MMM HH:mm", culture);
        var code = outcome.Code;
        switch (outcome.Result)
        {
            case GiftCodeResult.Ok:
                // A missing code gives an empty reward, which reads as "nothing".
                var text = RewardText(code?.Reward ?? new GiftCodeReward(), vietnamese, itemName);
                var done = vietnamese ? $"Đã nhận gift code {outcome.Entry?.Code}: {text}." : $"Gift code {outcome.Entry?.Code} accepted: {text}.";
                return waiting ? $"{done}{(vietnamese ? " Túi đồ đã đầy: vật phẩm đang chờ, hãy dọn chỗ trống rồi nhận trong cửa sổ Gift code." : " Your bag is full: the items wait. Make room, then take them in the gift code window.")}" : done;
            case GiftCodeResult.Invalid:
                return vietnamese ? $"Gift code không đúng (còn {outcome.TriesLeft} lần thử)." : $"That gift code doesn't exist ({outcome.TriesLeft} tries left).";
            case GiftCodeResult.TooManyTries:
                // When no retry time is known, the reply shows "-".
                var retry = outcome.RetryAtUtc is { } at ? When(at) : "-";
                return vietnamese ? "Bạn đã nhập sai quá nhiều lần. Hãy thử lại sau " + retry + " (giờ Sydney)." : "Too many wrong codes. Try again after " + retry + " (Sydney time).";
            case GiftCodeResult.Disabled:
                return vietnamese ? "Gift code này đang tạm khóa." : "This gift code is switched off.";
            case GiftCodeResult.NotStarted:
                var start = code is not null && engine.StartUtc(code) is { } starts ? When(starts) : "-";
                return vietnamese ? "Gift code này dùng được từ " + start + " (giờ Sydney)." : "This gift code works from " + start + " (Sydney time).";
            case GiftCodeResult.Ended:
                return vietnamese ? "Gift code này đã hết hạn." : "This gift code has expired.";
            case GiftCodeResult.UsedUp:
                return vietnamese ? "Gift code này đã hết lượt dùng." : "This gift code has been used up.";
            case GiftCodeResult.AlreadyUsedNetwork:
                return vietnamese ? "Gift code này đã được dùng từ mạng này." : "This code was already used from this network.";
            case GiftCodeResult.AlreadyUsedDevice:
                return vietnamese ? "Gift code này đã được dùng trên thiết bị này." : "This code was already used on this device.";
            case GiftCodeResult.NetworkAddressUnknown:
                return vietnamese ? "Chưa xác định được địa chỉ mạng. Hãy kết nối lại rồi thử lại." : "Your network address is unavailable. Reconnect and try again.";
            case GiftCodeResult.AlreadyUsedAccount:
                return vietnamese ? "Tài khoản của bạn đã dùng gift code này rồi." : "Your account already used this gift code.";
            case GiftCodeResult.AlreadyUsedCharacter:
                return vietnamese ? "Nhân vật này đã dùng gift code này rồi." : "This character already used this gift code.";
            case GiftCodeResult.BatchCodeUsed:
                return vietnamese ? "Gift code này đã được dùng." : "This gift code was already used.";
            case GiftCodeResult.LevelTooLow:
                return vietnamese ? $"Gift code này cần cấp {code?.MinLevel}." : $"This gift code needs level {code?.MinLevel}.";
            case GiftCodeResult.LevelTooHigh:
                return vietnamese ? $"Gift code này dành cho cấp {code?.MaxLevel} trở xuống." : $"This gift code is for level {code?.MaxLevel} or lower.";
            case GiftCodeResult.ResetsTooLow:
                return vietnamese ? $"Gift code này cần {code?.MinResets} lần reset." : $"This gift code needs {code?.MinResets} resets.";
            case GiftCodeResult.ResetsTooHigh:
                return vietnamese ? $"Gift code này dành cho nhân vật có tối đa {code?.MaxResets} lần reset." : $"This gift code is for characters with {code?.MaxResets} resets or fewer.";
            // Any result not listed above gets the class message.
            default:
                return vietnamese ? "Gift code này không dành cho lớp nhân vật của bạn." : "This gift code is not for your class.";
        }
    }

    /// <summary>A reward in readable sentences, for what a code gives and for the message of its reward.</summary>
    /// <param name="reward">The reward.</param>
    /// <param name="vietnamese">Whether the player's words are Vietnamese.</param>
    /// <param name="itemName">The name of a reward item, or null when there is none.</param>
    /// <returns>The sentences.</returns>
    public static string RewardText(GiftCodeReward reward, bool vietnamese, Func<short, short, string?> itemName)
    {
        var parts = new List<string>();
        if (reward.Coins > 0)
        {
            // Any coin type other than CoinC or CoinP is shown as Goblin Points.
            var currency = (reward.CoinType == CashShopCoinType.CoinC ? "W Coin (C)" : reward.CoinType == CashShopCoinType.CoinP ? "W Coin (P)" : "Goblin Points");
            // The invariant culture keeps the grouping the same for every player, so 1500000
            // becomes "1,500,000".
            parts.Add($"{reward.Coins.ToString("N0", CultureInfo.InvariantCulture)} {currency}");
        }

        if (reward.Zen > 0)
        {
            parts.Add($"{reward.Zen.ToString("N0", CultureInfo.InvariantCulture)} zen");
        }

        // Items with a count of zero or less are left out.
        foreach (var item in reward.Items.Where(i => i.Count > 0))
        {
            // An item the catalogue doesn't know is shown by group and number, such as "14/13". A
            // level of 7 and a count of 2 add " +7 x2".
            var name = itemName?.Invoke(item.Group, item.Number) ?? $"{item.Group}/{item.Number}";
            parts.Add($"{name}{(item.Level > 0 ? $" +{item.Level}" : string.Empty)} x{item.Count}");
        }

        // Parts are joined like "1,000 zen + Name x2". A reward with no parts reads "nothing".
        return parts.Count > 0 ? string.Join(" + ", parts) : vietnamese ? "không có gì" : "nothing";
    }

    /// <summary>The function that names an item of the configuration's catalogue the way the player reads it.</summary>
    /// <param name="configuration">The configuration.</param>
    /// <returns>The function: the neutral name of the item, or null when the catalogue doesn't have it.</returns>
    public static Func<short, short, string?> ItemNames(GameConfiguration configuration)
    {
        // Each call searches the whole catalogue for the first item with the same group and
        // number.
        return (group, number) => configuration.Items.FirstOrDefault(i => i.Group == group && i.Number == number)?.Name.ValueInNeutralLanguage;
    }

    /// <summary>Gets the engine over the configuration's store; the engine is created again when the configuration is replaced.</summary>
    /// <returns>The engine.</returns>
    public GiftCodeEngine GetEngine()
    {
        // Assigning the default back to the property lets the cache below compare against the same
        // instance on the next call.
        var configuration = this.Configuration ??= new GiftCodesConfiguration();
        // Only a replaced configuration object reopens the store from its FileName. Changes made
        // inside the same object keep the cached engine.
        if (this._engine is { } cached && ReferenceEquals(cached.Configuration, configuration))
        {
            return cached.Engine;
        }

        var engine = new GiftCodeEngine(configuration, GiftCodeStore.Open(configuration.FileName));
        this._engine = (configuration, engine);
        return engine;
    }

    /// <summary>Sends the gift code state of the player's account and character to the player's client, with the outcome or the opening of the window.</summary>
    /// <param name="player">The player.</param>
    /// <param name="requested">Only for the window.</param>
    /// <param name="outcome">The outcome.</param>
    /// <param name="eventType">The event's type.</param>
    /// <param name="eventResult">The event's result.</param>
    /// <returns>The task.</returns>
    public async ValueTask SendStateAsync(Player player, bool requested, GiftCodeOutcome? outcome = null, string? eventType = null, string? eventResult = null)
    {
        if (RedeemerOf(player) is not { } who)
        {
            return;
        }

        var json = GiftCodeStateWriter.WriteState(this.GetEngine(), who.Login, who.CharacterId, outcome, eventType, eventResult, ItemNames(player.GameContext.Configuration));
        await player.InvokeViewPlugInAsync<IRenvolorGiftCodesViewPlugIn>(p => p.ShowGiftCodesAsync(json, requested)).ConfigureAwait(false);
    }

    /// <summary>Redeems a text for the player and tells the result: the chat message for the command, the window for the window's own request.</summary>
    /// <param name="player">The player.</param>
    /// <param name="text">The text.</param>
    /// <param name="fromWindow">Whether the questioner is the window rather than the command.</param>
    /// <param name="deviceId">The client device the player's connection runs on, if it sent one.</param>
    /// <returns>The outcome.</returns>
    public async ValueTask<GiftCodeOutcome?> RedeemAsync(Player player, string text, bool fromWindow, string? deviceId = null)
    {
        if (RedeemerOf(player) is not { } who)
        {
            return null;
        }

        var engine = this.GetEngine();
        var outcome = engine.Redeem(
            text,
            who with { NetworkAddress = (player as IHasIpAddress)?.IpAddress, DeviceId = deviceId },
            DateTime.UtcNow,
            "game");

        // Coins are granted before the goods are delivered. A failed coin grant doesn't stop the
        // delivery.
        if (outcome.Result == GiftCodeResult.Ok)
        {
            player.Logger.LogInformation("Gift codes: {Player} used {Code} ({Reference}).", player, outcome.Entry?.Code, outcome.Entry?.Reference);

            // A grant of coins that fails stays pending and is tried again at a later tick.
            if (outcome.Coins is { } coins)
            {
                await this.GiveCoinsAsync(player.GameContext, coins).ConfigureAwait(false);
            }

            await this.DeliverAsync(player).ConfigureAwait(false);
        }
        else if (outcome.Result == GiftCodeResult.TooManyTries)
        {
            player.Logger.LogWarning("Gift codes: {Player} entered too many wrong codes.", player);
        }

        // This runs on every outcome, not just Ok, because a failed try can change the store as
        // well.
        this.Save();

        // The owed reward from this redeem is still owed only if the delivery above couldn't give
        // it. That is what makes the reply say the bag is full.
        var waiting = outcome.Owed is { } owedNow && engine.Owed(who.CharacterId).Any(o => o.Reference == owedNow.Reference);
        if (!fromWindow)
        {
            await player.ShowBlueMessageAsync(ResultText(engine, outcome, IsVietnamese(player), ItemNames(player.GameContext.Configuration), waiting)).ConfigureAwait(false);
        }

        // The window is marked as requested only when the window asked. The event tells the client
        // which of the two was the source.
        await this.SendStateAsync(player, fromWindow, outcome, fromWindow ? "redeem" : "command").ConfigureAwait(false);
        return outcome;
    }

    /// <summary>Delivers the rewards waiting for the selected character and tells what was done.</summary>
    /// <param name="player">The player.</param>
    /// <returns>The task.</returns>
    public async ValueTask ClaimAsync(Player player)
    {
        var (given, left) = await this.DeliverAsync(player).ConfigureAwait(false);
        this.Save();
        // BagFull wins whenever anything is still waiting, even if some rewards were given.
        await this.SendStateAsync(player, true, eventType: "claim", eventResult: left > 0 ? "BagFull" : given > 0 ? "Ok" : "Nothing").ConfigureAwait(false);
    }

    /// <summary>Puts a code's coins on the account and reports whether they were put there.</summary>
    /// <param name="gameContext">The game context.</param>
    /// <param name="coins">The coins.</param>
    /// <returns>What happened.</returns>
    public async ValueTask<GiftCodeCoinsResult> GiveCoinsAsync(IGameContext gameContext, GiftCodePendingCoins coins)
    {
        var result = await GiftCodeRewards.GrantCoinsAsync(gameContext.PersistenceContextProvider, gameContext.Configuration, coins, gameContext.LoggerFactory.CreateLogger<GiftCodesPlugIn>()).ConfigureAwait(false);
        if (result == GiftCodeCoinsResult.Failed)
        {
            // The coins stay pending and are tried again at a later tick.
            return result;
        }

        // Every result except Failed marks the grant as given, so the tick never grants it again.
        // Only Given goes on to apply it to a connected player.
        this.GetEngine().CoinsGiven(coins.Reference);

        // The cash shop data of a connected player doesn't show a grant made now, so the pending grants of the account's
        // connected player are applied at once.
        if (result == GiftCodeCoinsResult.Given)
        {
            // The context passed in is appended in case its tick hasn't registered it yet.
            // Distinct stops a context from being searched twice. The search stops at the first
            // connected player found for the login.
            foreach (var context in Contexts.Values.Append(gameContext).Distinct())
            {
                // Offline players are skipped. Login names match case-insensitively.
                if ((await context.GetPlayersAsync().ConfigureAwait(false)).FirstOrDefault(p => p is not OfflinePlayer && string.Equals(p.Account?.LoginName, coins.Login, StringComparison.OrdinalIgnoreCase)) is { } player)
                {
                    await player.ApplyPendingCashShopCoinGrantsAsync().ConfigureAwait(false);
                    break;
                }
            }
        }

        return result;
    }

    /// <inheritdoc/>
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var now = DateTime.UtcNow;
        // Every call registers its context, even when no tick is due, so the lowest-id choice and
        // KnownContexts see each server that calls in. A later call for the same id replaces the
        // earlier context.
        Contexts[gameContext is IGameServerContext server ? server.Id : (byte)0] = gameContext;
        // The due-time check comes before the exchange, so a call that isn't due never touches the
        // flag. A call that finds the flag already 1 returns before the try, so it doesn't clear
        // the flag of the tick that is still running.
        if (now < this._nextTickUtc || Interlocked.Exchange(ref this._running, 1) == 1)
        {
            return;
        }

        try
        {
            // The next tick is timed from the start of this one, so a slow tick doesn't push the
            // schedule back.
            this._nextTickUtc = now + TickInterval;
            var engine = this.GetEngine();

            // The pending coins are granted from one context only: the one with the lowest id.
            if (gameContext is not IGameServerContext || gameContext is IGameServerContext { Id: var lowest } && lowest == Contexts.Keys.Min())
            {
                foreach (var coins in engine.PendingCoins())
                {
                    await this.GiveCoinsAsync(gameContext, coins).ConfigureAwait(false);
                }
            }

            var players = await gameContext.GetPlayersAsync().ConfigureAwait(false);
            foreach (var player in players)
            {
                try
                {
                    // Only players in the world who have owed rewards are served. tellWaiting is
                    // false so a full bag isn't reported again every tick.
                    if (RedeemerOf(player) is { } who && player.PlayerState.CurrentState == PlayerState.EnteredWorld && engine.Owed(who.CharacterId).Count > 0)
                    {
                        await this.DeliverAndTellAsync(player, tellWaiting: false).ConfigureAwait(false);
                    }
                }
                catch (Exception ex)
                {
                    // Each player has a separate catch, so one failure doesn't stop the rest of
                    // the tick.
                    player.Logger.LogDebug(ex, "Gift codes: the tick of {Player} failed.", player);
                }
            }

            // The store is saved once per tick, after every player has been served.
            this.Save();
        }
        catch (Exception ex)
        {
            gameContext.LoggerFactory.CreateLogger<GiftCodesPlugIn>().LogError(ex, "Gift codes: the tick failed.");
        }
        finally
        {
            Interlocked.Exchange(ref this._running, 0);
        }
    }

    /// <summary>Makes the tick run at the next call.</summary>
    public void ForceStart()
    {
        // This only moves the due time. A tick that is already running still blocks the next call.
        this._nextTickUtc = DateTime.UtcNow;
    }

    /// <summary>Gives the waiting rewards of a character who entered the world.</summary>
    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Only the step from character selection into the world delivers. Other changes of state
        // return at once.
        if (currentState != PlayerState.EnteredWorld || previousState != PlayerState.CharacterSelection || RedeemerOf(player) is null)
        {
            return ValueTask.CompletedTask;
        }

        // The delivery isn't awaited, so the state change isn't held up. The task is never
        // observed, so every failure has to be caught and logged inside it.
        Task.Run(
            async () =>
            {
                try
                {
                    await this.DeliverAndTellAsync(player, tellWaiting: true).ConfigureAwait(false);
                    this.Save();
                }
                catch (Exception ex)
                {
                    player.Logger.LogWarning(ex, "Gift codes: the waiting rewards of {Player} weren't given.", player);
                }
            });
        return ValueTask.CompletedTask;
    }

    private static bool IsVietnamese(Player player)
    {
        // Every language other than Vietnamese gets the English words.
        return player.Culture.TwoLetterISOLanguageName == "vi";
    }

    /// <summary>The redeemer of a player: their account and their selected character, or null where there isn't either of them.</summary>
    private static GiftCodeRedeemer? RedeemerOf(Player player)
    {
        // There is no redeemer for offline, template or bot players, for an empty login name, or
        // for a character with no id or an empty id.
        if (player is OfflinePlayer or { IsTemplatePlayer: true } || player.Account is not { } account || account.IsBot
            || string.IsNullOrEmpty(account.LoginName) || player.SelectedCharacter is not { Id: { } characterId } character || characterId == Guid.Empty)
        {
            return null;
        }

        // Resets count as 0 when the player has no attributes. The cast drops any fraction.
        var resets = player.Attributes is { } attributes ? (int)attributes[Stats.Resets] : 0;
        // A character without a class counts as class number 0.
        return new GiftCodeRedeemer(account.LoginName, characterId.ToString(), character.Name, player.Level, resets, character.CharacterClass?.Number ?? 0);
    }

    /// <summary>
    /// Gives the rewards the engine has for the character; a reward that can't be given waits in the engine and is tried again by
    /// the next tick, claim or login.
    /// </summary>
    /// <returns>How many rewards were given, how many are waiting.</returns>
    private async ValueTask<(int given, int left)> DeliverAsync(Player player)
    {
        if (RedeemerOf(player) is not { } who)
        {
            return (0, 0);
        }

        var engine = this.GetEngine();
        var keep = new List<GiftCodeOwedReward>();
        var given = 0;
        // TakeOwed hands over every owed reward at once. Each failure is caught, so everything not
        // given reaches ReturnOwed below and none is lost.
        foreach (var reward in engine.TakeOwed(who.CharacterId))
        {
            try
            {
                if (await GiftCodeRewards.GiveGoodsAsync(player, reward).ConfigureAwait(false))
                {
                    given++;
                    player.Logger.LogInformation("Gift codes: {Player} got the reward {Reference}.", player, reward.Reference);
                }
                else
                {
                    keep.Add(reward);
                }
            }
            catch (Exception ex)
            {
                player.Logger.LogWarning(ex, "Gift codes: the reward {Reference} of {Player} wasn't given; it waits.", reward.Reference, player);
                keep.Add(reward);
            }
        }

        // Rewards that didn't fit or that threw are put back to wait for the next tick, claim or
        // login.
        engine.ReturnOwed(who.CharacterId, keep);
        return (given, keep.Count);
    }

    /// <summary>Delivers the character's rewards and tells the player when something of it was given or is waiting.</summary>
    private async ValueTask DeliverAndTellAsync(Player player, bool tellWaiting = true)
    {
        var (given, left) = await this.DeliverAsync(player).ConfigureAwait(false);
        if (given > 0)
        {
            await player.ShowBlueMessageAsync(IsVietnamese(player) ? "Đã nhận phần thưởng gift code đang chờ." : "The waiting gift code rewards are in your bag.").ConfigureAwait(false);
        }

        // The state goes out whenever something was given. When nothing was given, it goes out
        // only if something is waiting and the caller asked to be told.
        if (given > 0 || (left > 0 && tellWaiting))
        {
            await this.SendStateAsync(player, false, eventType: "goods", eventResult: left > 0 ? "BagFull" : "Ok").ConfigureAwait(false);
        }
    }

    /// <summary>Flushes the store if it changed.</summary>
    private void Save()
    {
        var store = this.GetEngine().Store;
        // Saves come from the tick, the login task and redeems, which can run at the same time.
        // The store's lock keeps them from flushing together.
        lock (store.Lock)
        {
            store.SaveIfChanged();
        }
    }
}
