/*
 * Records player activity (trades, personal-store and NPC sales, drops, pickups, loot, grants,
 * crafting, consumption, PvP kills and anti-cheat notes) as ActivityLogEntry records. Game code
 * calls the Record methods; each checks the effective configuration, builds an entry and passes it
 * to AppendEntry, which queues it on the store bound to the configured file name. That binding and
 * the logger are shared across threads and swapped with Volatile/Interlocked. The periodic task
 * flushes the queued batch on every run and archives expired entries at most once per six hours.
 * Item-state records carry snapshots of items before and after an action.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Interactions;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.GameLogic.Views.NPC;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace RENVOLOR.GameLogic.PlugIns.ActivityLog;

[PlugIn]
[Display(Name = "Player activity log", Description = "Records trades, valuable drops/pickups, Chaos mixes, NPC shops, personal store, and Item Market actions.")]
[Guid("6E2B8D14-4C93-4F81-9A70-5D3E1C8A2B04")]
public sealed class ActivityLogPlugIn : IPeriodicTaskPlugIn, ISupportCustomConfiguration<ActivityLogConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// Cap on snapshots taken by one CaptureItems call; Take drops any items past the 64th.
    /// </summary>
    private const int MaximumItemsPerAction = 64;
    /// <summary>
    /// Shared fallback used whenever Configuration is null, so every Record method can read
    /// settings without a null check.
    /// </summary>
    private static readonly ActivityLogConfiguration DefaultConfiguration = new();
    /// <summary>
    /// Tick count of the last archive run; zero makes the next ExecuteTaskAsync treat the six-hour
    /// interval as elapsed.
    /// </summary>
    private long _lastArchiveTicks;
    /// <summary>
    /// Logger captured by the last ExecuteTaskAsync; AppendEntry uses it when flushing a replaced
    /// store, and falls back to NullLogger before the first run.
    /// </summary>
    private ILogger? _logger;
    /// <summary>
    /// Current file-name/store pair, replaced by compare-exchange in AppendEntry when the
    /// configured file name changes.
    /// </summary>
    private StoreBinding? _store;

    /// <summary>
    /// Keeps the file name and its store in one object, so a single reference swap never pairs a
    /// store with the wrong name.
    /// </summary>
    private sealed record StoreBinding(string FileName, ActivityLogStore Store);

    public ActivityLogConfiguration? Configuration { get; set; }

    /// <summary>
    /// The null-conditional chain yields null when the context or its plug-in manager is null;
    /// otherwise the first active instance among periodic-task plug-ins is returned.
    /// </summary>
    public static ActivityLogPlugIn? Get(IGameContext gameContext) => gameContext?.PlugInManager?.GetActivePlugInsOf<IPeriodicTaskPlugIn>()
        .OfType<ActivityLogPlugIn>()
        .FirstOrDefault();

    public object CreateDefaultConfig() => new ActivityLogConfiguration();

    /// <summary>
    /// Valuable means excellent, ancient, socketed, at or above minLevel, in group 12, or named
    /// with one of the listed words. For example, a plain level 6 item named "Jewel of Bless"
    /// matches by name, while a plain level 6 "Short Sword" with minLevel 7 does not.
    /// </summary>
    public static bool IsValuableItem(Item item, int minLevel = 7)
    {
        if (item?.Definition == null)
            return false;
        if (item.IsExcellent() || item.IsAncient() || item.SocketCount > 0 || item.Level >= minLevel)
            return true;
        if (item.Definition.Group == 12)
            return true;
        // A missing neutral-language name becomes empty, so the name checks simply return false.
        var name = item.Definition.Name.ValueInNeutralLanguage ?? string.Empty;
        return name.Contains("Jewel", StringComparison.OrdinalIgnoreCase)
            || name.Contains("Box", StringComparison.OrdinalIgnoreCase)
            || name.Contains("Fenrir", StringComparison.OrdinalIgnoreCase)
            || name.Contains("Kondor", StringComparison.OrdinalIgnoreCase)
            || name.Contains("Feather", StringComparison.OrdinalIgnoreCase)
            || name.Contains("Gemstone", StringComparison.OrdinalIgnoreCase)
            || name.Contains("Talisman", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Skips the Enabled check and the pending queue, appending straight to the store opened for
    /// fileName with the given retention.
    /// </summary>
    public static void RecordExternal(ActivityLogEntry entry, string? fileName = null, int retentionDays = 30)
    {
        ActivityLogStore.Open(fileName).Append(entry, retentionDays);
    }

    /// <summary>
    /// Resetting to zero makes the next periodic run archive, provided logging is enabled.
    /// </summary>
    public void ForceStart() => Interlocked.Exchange(ref _lastArchiveTicks, 0);

    /// <summary>
    /// The pending batch is flushed even when logging is disabled, so entries queued before
    /// disabling still get written. A flush failure is only logged and does not stop the archive
    /// check.
    /// </summary>
    public ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var configuration = EffectiveConfig();
        var logger = gameContext.LoggerFactory.CreateLogger<ActivityLogPlugIn>();
        Volatile.Write(ref _logger, logger);
        var binding = Volatile.Read(ref _store);
        if (binding is not null)
        {
            try { binding.Store.FlushPending(logger); }
            catch (Exception ex) { logger.LogWarning(ex, "Activity log batch could not be stored. Queued records will be retried."); }
        }

        var now = DateTime.UtcNow;
        var lastArchive = Interlocked.Read(ref _lastArchiveTicks);
        // Archiving runs only when enabled, at least six hours have passed, and this caller wins
        // the compare-exchange; a concurrent run that loses returns. For example, a last archive
        // at 00:00 skips at 05:59 and archives at 06:00.
        if (!configuration.Enabled || now.Ticks - lastArchive < TimeSpan.FromHours(6).Ticks
            || Interlocked.CompareExchange(ref _lastArchiveTicks, now.Ticks, lastArchive) != lastArchive)
        {
            return ValueTask.CompletedTask;
        }

        // Archives through the store opened for the configured file name, not through the queued
        // binding.
        ActivityLogStore.Open(configuration.FileName).ArchiveExpired(now);
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// The entry is written from the trader's side. ZenDelta is what they got minus what they gave:
    /// giving 100 and getting 250 logs +150. An empty side shows "-", and serials from both sides
    /// are joined without repeats.
    /// </summary>
    public void RecordTrade(ITrader trader, ITrader partner,
        IReadOnlyList<Item> traderItems, IReadOnlyList<Item> partnerItems, long traderZen, long partnerZen)
    {
        if (!EffectiveConfig().Enabled) return;
        var traderSummary = SummarizeItems(traderItems);
        var partnerSummary = SummarizeItems(partnerItems);
        var serials = JoinItemSerials(traderItems.Concat(partnerItems));
        var itemSummary = $"Gave: {(string.IsNullOrEmpty(traderSummary) ? "-" : traderSummary)} | Got: {(string.IsNullOrEmpty(partnerSummary) ? "-" : partnerSummary)}";
        AppendEntry(new()
        {
            Kind = ActivityKind.Trade,
            Account = LoginOf(trader),
            Character = trader.Name,
            PartnerAccount = LoginOf(partner),
            PartnerCharacter = partner.Name,
            ItemSummary = itemSummary,
            ItemSerials = serials,
            ZenDelta = partnerZen - traderZen,
            Details = $"ZenGave={traderZen};ZenGot={partnerZen}",
        });
    }

    /// <summary>
    /// The positive ZenDelta is seen from the seller's side; a non-empty otherPrice is logged as
    /// Price=… instead of Currency=Zen.
    /// </summary>
    public void RecordPersonalStore(Player seller, Player buyer, Item item, long zen, string? otherPrice)
    {
        if (!EffectiveConfig().Enabled) return;
        AppendEntry(new()
        {
            Kind = ActivityKind.PersonalStore,
            Account = LoginOf(seller),
            Character = seller.Name,
            PartnerAccount = LoginOf(buyer),
            PartnerCharacter = buyer.Name,
            ItemSummary = AccountSafetyPlugIn.Describe(item),
            ItemSerials = ItemSerialString(item),
            ZenDelta = zen,
            Details = string.IsNullOrEmpty(otherPrice) ? "Currency=Zen" : "Price=" + otherPrice,
        });
    }

    /// <summary>
    /// Takes the account login and selected character name directly, with empty strings when
    /// missing, rather than going through LoginOf. The partner field marks the entry's origin.
    /// </summary>
    public void RecordAntiCheat(Player player, string violationType, string details)
    {
        if (!EffectiveConfig().Enabled) return;
        AppendEntry(new()
        {
            TimestampUtc = DateTime.UtcNow,
            Kind = ActivityKind.Administration,
            Account = player.Account?.LoginName ?? string.Empty,
            Character = player.SelectedCharacter?.Name ?? string.Empty,
            PartnerCharacter = "Anti-cheat",
            ItemSummary = violationType,
            Details = details,
        });
    }

    /// <summary>
    /// The single snapshot goes in as the before-state, because the item leaves the player on a
    /// drop.
    /// </summary>
    public void RecordDrop(Player player, Item item, string mapName)
    {
        var configuration = EffectiveConfig();
        if (!configuration.Enabled || (configuration.OnlyValuableDropsAndPickups && !IsValuableItem(item, configuration.MinValuableDropLevel))) return;
        RecordItemStates(ActivityKind.Drop, player, "Map=" + mapName, CaptureItems(new[] { item }));
    }

    public void RecordPickup(Player player, Item item, string mapName, Item? stackTarget = null)
    {
        var configuration = EffectiveConfig();
        if (!configuration.Enabled || (configuration.OnlyValuableDropsAndPickups && !IsValuableItem(item, configuration.MinValuableDropLevel))) return;
        // Before is the picked-up item and after is the stack it merged into, or the item itself.
        // Quantity is the durability of a stackable item, otherwise 1; a stack of 3 merged into an
        // existing stack logs quantity 3.
        RecordItemStates(ActivityKind.Pickup, player, "Map=" + mapName, CaptureItems(new[] { item }), CaptureItems(new[] { stackTarget ?? item }), item.IsStackable() ? item.Durability : 1);
    }

    /// <summary>
    /// Without a result item, the summary falls back to the result's text and no serial is logged.
    /// </summary>
    public void RecordChaosMix(Player player, CraftingResult result, Item? resultItem, string npcName)
    {
        if (!EffectiveConfig().Enabled) return;
        AppendEntry(new()
        {
            Kind = ActivityKind.ChaosMix,
            Account = LoginOf(player),
            Character = player.Name,
            PartnerCharacter = npcName,
            ItemSummary = resultItem is null ? result.ToString() : AccountSafetyPlugIn.Describe(resultItem),
            ItemSerials = resultItem is null ? string.Empty : ItemSerialString(resultItem),
            Details = $"Result={result}",
        });
    }

    /// <summary>
    /// Buying costs zen, so the price is logged as a negative delta; RecordNpcSell logs it as
    /// positive.
    /// </summary>
    public void RecordNpcBuy(Player player, Item item, string npcName, long price)
    {
        if (!EffectiveConfig().Enabled) return;
        AppendEntry(new()
        {
            Kind = ActivityKind.NpcBuy,
            Account = LoginOf(player),
            Character = player.Name,
            PartnerCharacter = npcName,
            ItemSummary = AccountSafetyPlugIn.Describe(item),
            ItemSerials = ItemSerialString(item),
            ZenDelta = -price,
            Details = "Npc=" + npcName,
        });
    }

    public void RecordNpcSell(Player player, Item item, string npcName, long price)
    {
        if (!EffectiveConfig().Enabled) return;
        AppendEntry(new()
        {
            Kind = ActivityKind.NpcSell,
            Account = LoginOf(player),
            Character = player.Name,
            PartnerCharacter = npcName,
            ItemSummary = AccountSafetyPlugIn.Describe(item),
            ItemSerials = ItemSerialString(item),
            ZenDelta = price,
            Details = "Npc=" + npcName,
        });
    }

    /// <summary>
    /// Uses the login only for a real, non-template, non-bot player with a non-empty login;
    /// otherwise the trader's name fills the account field.
    /// </summary>
    private static string LoginOf(ITrader trader)
        => trader is Player player && !player.IsTemplatePlayer && player.Account is { IsBot: false } account && !string.IsNullOrEmpty(account.LoginName)
            ? account.LoginName : trader.Name;

    /// <summary>
    /// Uses the same "N" format as RecordItemStates, so serial strings from both paths match.
    /// </summary>
    private static string ItemSerialString(Item item) => item.EnsureSerial().ToString("N");

    /// <summary>
    /// Distinct keeps one serial for an item that appears more than once in the sequence.
    /// </summary>
    private static string JoinItemSerials(IEnumerable<Item> items)
        => string.Join(",", items.Select(ItemSerialString).Distinct());

    private static string SummarizeItems(IReadOnlyList<Item> items)
        => string.Join(", ", items.Select(AccountSafetyPlugIn.Describe));

    private ActivityLogConfiguration EffectiveConfig() => Configuration ?? DefaultConfiguration;

    /// <summary>
    /// Entries are only queued here; the store writes them when FlushPending runs in
    /// ExecuteTaskAsync. A changed file name opens a new store and swaps the binding.
    /// </summary>
    private void AppendEntry(ActivityLogEntry entry)
    {
        var configuration = EffectiveConfig();
        var binding = Volatile.Read(ref _store);
        if (binding is null || !string.Equals(binding.FileName, configuration.FileName, StringComparison.Ordinal))
        {
            var replacement = new StoreBinding(configuration.FileName, ActivityLogStore.Open(configuration.FileName));
            var previous = Interlocked.CompareExchange(ref _store, replacement, binding);
            // Only the caller that wins the swap flushes the old store, so entries queued under
            // the old file name are written there before switching.
            if (previous == binding)
            {
                if (previous is not null && !string.Equals(previous.FileName, replacement.FileName, StringComparison.Ordinal))
                {
                    var logger = Volatile.Read(ref _logger) ?? NullLogger.Instance;
                    try { previous.Store.FlushPending(logger); }
                    catch (Exception ex) { logger.LogWarning(ex, "Activity log batch for {FileName} could not be stored when switching log files.", previous.FileName); }
                }
                binding = replacement;
            }
            else
                binding = Volatile.Read(ref _store) ?? replacement;
        }
        // Retention days are read at enqueue time from the current configuration.
        binding.Store.Enqueue(entry, configuration.RetentionDays);
    }

    // Loot and crafting instrumentation.
    internal bool IsEnabled => EffectiveConfig().Enabled;

    /// <summary>
    /// Same filter RecordDrop and RecordPickup apply: enabled, and valuable when only valuable
    /// items are logged.
    /// </summary>
    internal bool ShouldRecordFloorItem(Item item)
    {
        var configuration = EffectiveConfig();
        return configuration.Enabled && (!configuration.OnlyValuableDropsAndPickups || IsValuableItem(item, configuration.MinValuableDropLevel));
    }

    /// <summary>
    /// A null sequence is treated as empty, and items whose Capture returns null are dropped by
    /// OfType.
    /// </summary>
    internal static ActivityItemState[] CaptureItems(IEnumerable<Item> items)
        => (items ?? Array.Empty<Item>()).Take(MaximumItemsPerAction).Select(ActivityItemState.Capture).OfType<ActivityItemState>().ToArray();

    /// <summary>
    /// Loot has only an after-state, since the item is new to the player.
    /// </summary>
    internal void RecordLoot(Player player, Item item, string source)
    {
        if (ShouldRecordFloorItem(item))
            RecordItemStates(ActivityKind.Loot, player, source, after: CaptureItems(new[] { item }));
    }

    /// <summary>
    /// Grants skip the valuable-item filter and are logged whenever logging is enabled.
    /// </summary>
    internal void RecordGrant(Player player, Item item, string source)
    {
        if (IsEnabled)
            RecordItemStates(ActivityKind.Grant, player, source, after: CaptureItems(new[] { item }));
    }

    /// <summary>
    /// Checks no configuration itself and uses the caller's before snapshot of the source stack.
    /// </summary>
    internal void RecordPartialPickup(Player player, ActivityItemState before, Item target, double quantity)
        => RecordItemStates(ActivityKind.Pickup, player, "PartialStack", new[] { before }, CaptureItems(new[] { target }), quantity);

    /// <summary>
    /// Writes one ChaosMix entry covering all inputs and outputs. It also writes one Upgrade entry
    /// per output whose serial was among the inputs and whose level, sockets, skill or options
    /// changed: an input at +7 coming back at +8 under the same serial adds an Upgrade entry.
    /// </summary>
    internal void RecordCraft(Player player, CraftingResult result, string recipe, ActivityItemState[] before, IEnumerable<Item> finished)
    {
        if (!IsEnabled) return;
        var after = CaptureItems(finished);
        RecordItemStates(ActivityKind.ChaosMix, player, $"Recipe={recipe};Result={result}", before, after);
        foreach (var changed in after)
        {
            var original = before.FirstOrDefault(item => item.Serial == changed.Serial);
            if (original is not null && HasUpgradeChange(original, changed))
                RecordItemStates(ActivityKind.Upgrade, player, $"Recipe={recipe};Result={result}", new[] { original }, new[] { changed });
        }
    }

    /// <summary>
    /// A Consume entry is written when the consumed item vanished or its quantity or durability
    /// changed. An Upgrade entry is written for the target when it vanished or its upgrade fields
    /// changed, with the material's description in the details.
    /// </summary>
    internal void RecordConsumption(Player player, ActivityItemState consumedBefore, Item? consumedAfter, ActivityItemState? targetBefore, Item? targetAfter)
    {
        if (!IsEnabled) return;
        var consumedAfterState = ActivityItemState.Capture(consumedAfter);
        if (consumedAfterState is null || consumedAfterState.Quantity != consumedBefore.Quantity || consumedAfterState.Durability != consumedBefore.Durability)
            RecordItemStates(ActivityKind.Consume, player, "Inventory", new[] { consumedBefore }, consumedAfterState is null ? Array.Empty<ActivityItemState>() : new[] { consumedAfterState });
        if (targetBefore is not null)
        {
            var targetAfterState = ActivityItemState.Capture(targetAfter);
            if (targetAfterState is null || HasUpgradeChange(targetBefore, targetAfterState))
                RecordItemStates(ActivityKind.Upgrade, player, "Material=" + consumedBefore.Description, new[] { targetBefore }, targetAfterState is null ? Array.Empty<ActivityItemState>() : new[] { targetAfterState });
        }
    }

    internal void RecordPvpKill(Player killer, Player defeated)
    {
        // Killing oneself is not logged.
        if (!IsEnabled || killer == defeated) return;
        AppendEntry(new()
        {
            Kind = ActivityKind.PvpKill,
            Account = LoginOf(killer),
            Character = killer.Name,
            PartnerAccount = LoginOf(defeated),
            PartnerCharacter = defeated.Name,
            PvpMode = ResolvePvpMode(killer, defeated),
            ServerId = (defeated.GameContext as IGameServerContext)?.Id,
            MapNumber = defeated.CurrentMap?.Definition.Number,
        });
    }

    /// <summary>
    /// Only level, sockets, skill and options count as an upgrade; quantity and durability changes
    /// do not.
    /// </summary>
    private static bool HasUpgradeChange(ActivityItemState before, ActivityItemState after)
        => before.Level != after.Level || before.Sockets != after.Sockets
            || before.HasSkill != after.HasSkill || before.Options != after.Options;

    /// <summary>
    /// Checks in fixed order: arena battle with both players, shared started duel room, running
    /// siege on the siege map, mini game allowing kills, then matching guild-war scores. Anything
    /// else is Field.
    /// </summary>
    internal static ActivityPvpMode ResolvePvpMode(Player killer, Player defeated)
    {
        if (Arena.ArenaPlugIn.Get(defeated.GameContext) is { } arena && arena.IsInBattle(killer) && arena.IsInBattle(defeated))
            return ActivityPvpMode.Arena;
        if (defeated.DuelRoom is { State: DuelState.DuelStarted } duel && killer.DuelRoom == duel)
            return ActivityPvpMode.Duel;
        if (defeated.GameContext.GetCastleSiegeContext() is { CurrentState: CastleSiegeState.Running } siege
            && siege.Configuration.CastleSiegeMapDefinition is { } siegeMap
            && defeated.CurrentMap?.Definition.Number == siegeMap.Number)
            return ActivityPvpMode.Siege;
        if (defeated.CurrentMiniGame is { AllowPlayerKilling: true })
            return ActivityPvpMode.MiniGame;
        return killer.GuildWarContext?.Score is { } score && score == defeated.GuildWarContext?.Score
            ? ActivityPvpMode.GuildWar
            : ActivityPvpMode.Field;
    }

    /// <summary>
    /// Affected items list after-states first, then before-states, deduplicated by serial. An item
    /// at +7 before and +8 after therefore appears once, described as +8.
    /// </summary>
    private void RecordItemStates(ActivityKind kind, Player player, string details, ActivityItemState[]? before = null, ActivityItemState[]? after = null, double? pickupQuantity = null)
    {
        var affected = (after ?? Array.Empty<ActivityItemState>()).Concat(before ?? Array.Empty<ActivityItemState>()).DistinctBy(item => item.Serial).ToArray();
        AppendEntry(new()
        {
            Kind = kind,
            Account = LoginOf(player),
            Character = player.Name,
            ItemSummary = string.Join(", ", affected.Select(item => item.Description)),
            ItemSerials = string.Join(",", affected.Select(item => item.Serial.ToString("N"))),
            BeforeItems = before,
            AfterItems = after,
            PickupQuantity = pickupQuantity,
            ServerId = (player.GameContext as IGameServerContext)?.Id,
            MapNumber = player.CurrentMap?.Definition.Number,
            Details = details,
        });
    }
}
