using RENVOLOR.GameLogic.PlugIns.GameplayRules;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.Qol;

/// <summary>
/// Bundles three in-game quality-of-life helpers:
/// <list type="bullet">
///   <item><c>/requests on|off</c> — auto-refuses incoming trade, party, and duel invites.</item>
///   <item><c>/srvinfo</c> — prints live server rates and the player's cash-shop balances.</item>
///   <item><c>/mine</c> — rolls a Zen or Jewel discovery into the player's inventory with a cooldown gate.</item>
/// </list>
/// </summary>
[PlugIn]
[Guid("6C9E4F12-3A8D-4B7E-9F10-2D5C8E7A1B34")]
[Display(Name = "QoL Commands & Mining", Description = "/requests on|off auto-refuse, /srvinfo rate/VIP summary, and /mine excavation system.")]
public sealed class QolPlugIn : IFeaturePlugIn, IPlayerStateChangedPlugIn, ISupportCustomConfiguration<QolConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    /// <summary>
    /// Cooldowns are measured only against this clock. The public constructor uses the system
    /// clock.
    /// </summary>
    private readonly TimeProvider _timeProvider;
    /// <summary>
    /// Opened on the first successful mine and kept. FileName changes after that are not applied.
    /// </summary>
    private QolStore? _store;

    public QolPlugIn() : this(TimeProvider.System)
    {
    }

    internal QolPlugIn(TimeProvider timeProvider)
    {
        _timeProvider = timeProvider;
    }

    public QolConfiguration? Configuration { get; set; }

    /// <summary>
    /// Null when there is no game context or the feature plug-in is not active.
    /// </summary>
    public static QolPlugIn? Get(IGameContext? gameContext) =>
        gameContext?.FeaturePlugIns.GetPlugIn<QolPlugIn>();

    /// <summary>
    /// False unless the feature and the toggle are both on. A stored block therefore takes effect
    /// again once the toggle is re-enabled.
    /// </summary>
    public static bool AreRequestsBlocked(Player? target)
    {
        if (target is null)
        {
            return false;
        }

        var plugin = Get(target.GameContext);
        var cfg = plugin?.Configuration;
        if (cfg is null || !cfg.Enabled || !cfg.RequestsToggleEnabled)
        {
            return false;
        }

        return plugin is not null && plugin._requestsBlocked.TryGetValue(target, out var blocked) && blocked;
    }

    /// <summary>Selects a reward from the configured weighted table shifted by <paramref name="randomFraction"/>.</summary>
    public static MiningRewardEntry? PickMiningReward(IReadOnlyList<MiningRewardEntry> rewards, double randomFraction)
    {
        if (rewards is null || rewards.Count == 0)
        {
            return null;
        }

        // Example with the default table: 55+20+10+8+5+2 = 100. A fraction of 0.6 gives a roll of
        // 60, which passes 55 and stops at 75, Rich Ore Vein.
        var totalWeight = rewards.Sum(r => Math.Max(1, r.Weight));
        // Clamping below 1 keeps the roll under the total, so the loop normally returns an entry.
        var roll = Math.Clamp(randomFraction, 0.0, 0.999999999) * totalWeight;
        double accumulator = 0;
        foreach (var reward in rewards)
        {
            accumulator += Math.Max(1, reward.Weight);
            if (roll < accumulator)
            {
                return reward;
            }
        }

        // Reached only if floating-point rounding leaves the roll at or above the final
        // accumulated weight.
        return rewards[^1];
    }

    public object CreateDefaultConfig() => new QolConfiguration();

    /// <summary>
    /// Per-player entries are dropped on disconnect, so a reconnecting player starts with requests
    /// allowed and no mining cooldown.
    /// </summary>
    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        if (PlayerState.IsDisconnectedOrFinished(currentState))
        {
            _requestsBlocked.TryRemove(player, out _);
            _lastMineUtc.TryRemove(player, out _);
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>Handles <c>/requests [on|off]</c>. With no argument, toggles the current setting.</summary>
    public async ValueTask<bool> HandleRequestsCommandAsync(Player player, string? arg)
    {
        var cfg = Configuration;
        if (cfg is null || !cfg.Enabled || !cfg.RequestsToggleEnabled)
        {
            await SendLocalizedAsync(player, "/requests is currently disabled on this server.", "Tính năng /requests hiện đang tắt trên máy chủ.").ConfigureAwait(false);
            return false;
        }

        // A null or blank argument falls through to the toggle case.
        var normalized = (arg ?? string.Empty).Trim().ToLowerInvariant();
        var current = _requestsBlocked.TryGetValue(player, out var blocked) && blocked;
        // "off" means requests are refused (blocked = true) and "on" means they are allowed. Any
        // unrecognized word toggles the current setting.
        var nextBlocked = normalized switch
        {
            "off" or "0" or "disable" => true,
            "on" or "1" or "enable" => false,
            _ => !current,
        };

        if (nextBlocked)
        {
            _requestsBlocked[player] = true;
            await SendLocalizedAsync(player,
                "Incoming trade, party, and duel requests are now AUTO-REFUSED (/requests on to re-enable).",
                "Đã TẮT tự động nhận lời mời giao dịch, tổ đội và thách đấu (gõ /requests on để bật lại).").ConfigureAwait(false);
        }
        else
        {
            // Only blocked players are stored. Allowing removes the entry instead of storing
            // false.
            _requestsBlocked.TryRemove(player, out _);
            await SendLocalizedAsync(player,
                "Incoming trade, party, and duel requests are now ALLOWED.",
                "Đã BẬT cho phép nhận lời mời giao dịch, tổ đội và thách đấu.").ConfigureAwait(false);
        }

        // Returns the new blocked state, not success. The disabled path also returns false.
        return nextBlocked;
    }

    /// <summary>Handles <c>/srvinfo</c> and prints live rates + account wallet.</summary>
    public async ValueTask HandleServerInfoCommandAsync(Player player)
    {
        var cfg = Configuration;
        if (cfg is null || !cfg.Enabled || !cfg.ServerInfoEnabled)
        {
            await SendLocalizedAsync(player, "/srvinfo is currently disabled on this server.", "Lệnh /srvinfo hiện đang tắt.").ConfigureAwait(false);
            return;
        }

        var gameConfig = player.GameContext.Configuration;
        var expRate = gameConfig.ExperienceRate;
        var masterRate = gameConfig.MasterExperienceRate;
        var maxLevel = gameConfig.MaximumLevel;
        var zenRate = RateTuningPlugIn.GetZenDropMultiplier(player);
        // Only the cap is used. Example: a cap of 7 is shown as "+28". With no cap, fixed text is
        // shown.
        var (_, maxHp) = RateTuningPlugIn.GetEffectiveLifeOptionSettings(player, 0.5);
        var lifeCap = maxHp.HasValue ? $"+{maxHp.Value * 4}" : "+16/+28";
        // A missing account shows zero for every balance.
        var coins = player.Account?.WCoinC ?? 0;
        var wposit = player.Account?.WCoinP ?? 0;
        var goblin = player.Account?.GoblinPoints ?? 0;
        // Shows ON whenever the feature or toggle is off, even if the player stored a block.
        var blocked = AreRequestsBlocked(player);

        await SendLocalizedAsync(player,
            $"[Server Info] EXP: {expRate:0.##}x (Master {masterRate:0.##}x) | MaxLv: {maxLevel} | Zen: {zenRate:0.##}x | Life Cap: {lifeCap} | Coins: {coins} WCC / {wposit} WCP / {goblin} GP | Requests: {(blocked ? "OFF" : "ON")}",
            $"[Thông Tin Máy Chủ] EXP: {expRate:0.##}x (Master {masterRate:0.##}x) | Cấp Tối Đa: {maxLevel} | Zen: {zenRate:0.##}x | Giới Hạn Life: {lifeCap} | Xu: {coins} WCC / {wposit} WCP / {goblin} GP | Lời mời: {(blocked ? "TẮT" : "BẬT")}").ConfigureAwait(false);
    }

    /// <summary>Handles <c>/mine</c>.</summary>
    public async ValueTask<bool> HandleMineCommandAsync(Player player)
    {
        var cfg = Configuration;
        if (cfg is null || !cfg.Enabled || !cfg.MiningEnabled)
        {
            await SendLocalizedAsync(player, "Excavation (/mine) is not enabled on this server.", "Tính năng đào khoáng (/mine) hiện đang tắt.").ConfigureAwait(false);
            return false;
        }

        // 1. Map Validation
        var currentMapNum = player.CurrentMap?.Definition?.Number ?? -1;
        // A player without a current map gets -1, which fails any non-empty list.
        if (cfg.MiningAllowedMapNumbers.Count > 0 && !cfg.MiningAllowedMapNumbers.Contains(currentMapNum))
        {
            await SendLocalizedAsync(player, "You cannot mine in this map.", "Không thể đào khoáng tại bản đồ này.").ConfigureAwait(false);
            return false;
        }

        // 2. Pick Requirement Validation
        if (cfg.MiningRequiredItemGroup >= 0)
        {
            var hasPick = player.Inventory?.Items.Any(i => i.Definition?.Group == cfg.MiningRequiredItemGroup
                                                            && i.Definition.Number == cfg.MiningRequiredItemNumber
                                                            && i.Durability > 0) ?? false;
            if (!hasPick)
            {
                await SendLocalizedAsync(player, "You need a Mining Pick in your inventory to mine.", "Bạn cần có Cuốc Đào Khoáng (Pick) trong hành trang.").ConfigureAwait(false);
                return false;
            }
        }

        // 3. Cooldown Validation
        var nowUtc = _timeProvider.GetUtcNow().UtcDateTime;
        var cooldown = Math.Clamp(cfg.MiningCooldownSeconds, 1, 3600);
        // No entry exists for a player's first mine since connecting, so there is no wait.
        if (_lastMineUtc.TryGetValue(player, out var last))
        {
            // Example: a 45s cooldown with the last mine 30.2s ago leaves 14.8s, shown as 15s.
            var remaining = cooldown - (nowUtc - last).TotalSeconds;
            if (remaining > 0)
            {
                await SendLocalizedAsync(player, $"Excavation cooling down: wait {Math.Ceiling(remaining):0}s.", $"Cuốc đào đang hồi: vui lòng chờ thêm {Math.Ceiling(remaining):0} giây.").ConfigureAwait(false);
                return false;
            }
        }

        // 4. Roll Weighted Reward
        var reward = PickMiningReward(cfg.MiningRewards, Rand.NextDouble());
        if (reward is null)
        {
            await SendLocalizedAsync(player, "Nothing mined (no reward table entries configured).", "Chưa cấu hình phần thưởng đào khoáng.").ConfigureAwait(false);
            return false;
        }

        // 5. Hand over reward
        if (reward.ItemGroup >= 0)
        {
            // If no definition matches or there is no inventory, no item is given, but the mine
            // still completes and logs the reward.
            var definition = player.GameContext.Configuration.Items.FirstOrDefault(d => d.Group == reward.ItemGroup && d.Number == reward.ItemNumber);
            if (definition is not null)
            {
                var inventory = player.Inventory;
                if (inventory is not null)
                {
                    var item = player.PersistenceContext.CreateNew<Item>();
                    item.Definition = definition;
                    // A definition with durability 0 still yields an item with durability 1.
                    item.Durability = Math.Max((byte)1, definition.Durability);
                    var slot = inventory.CheckInvSpace(item);
                    if (!slot.HasValue || !await inventory.AddItemAsync(slot.Value, item).ConfigureAwait(false))
                    {
                        // The unplaced item is detached so the persistence context does not keep
                        // it. The cooldown is not started, so the player can retry at once.
                        player.PersistenceContext.Detach(item);
                        await SendLocalizedAsync(player, "Your inventory is full; free space before mining.", "Hành trang đã đầy, hãy dọn bớt chỗ trước khi đào.").ConfigureAwait(false);
                        return false;
                    }

                    await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item)).ConfigureAwait(false);
                }
            }
        }

        // An entry can grant both an item and Zen. An entry with neither still counts as a mine.
        if (reward.Zen > 0)
        {
            if (!player.TryAddMoney(reward.Zen))
            {
                await SendLocalizedAsync(player, "Inventory Zen is full; clear space before mining.", "Túi Zen đã đầy, vui lòng gửi bớt trước khi đào.").ConfigureAwait(false);
                return false;
            }

            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
        }

        // Record results & update cooldown
        _lastMineUtc[player] = nowUtc;
        var store = GetStore(cfg);
        var charName = player.SelectedCharacter?.Name ?? player.Account?.LoginName ?? "Miner";
        // The English name is always logged, whatever the player's culture.
        store.RecordMine(charName, reward.NameEn, nowUtc);

        await SendLocalizedAsync(player, $"[Mining] Discovered: {reward.NameEn}!", $"[Đào Khoáng] Thu hoạch được: {reward.NameVi}!").ConfigureAwait(false);
        return true;
    }

    /// <summary>
    /// Keyed by Player instance. Entries are removed in PlayerStateChangedAsync.
    /// </summary>
    private readonly ConcurrentDictionary<Player, bool> _requestsBlocked = new();
    private readonly ConcurrentDictionary<Player, DateTime> _lastMineUtc = new();

    private static ValueTask SendLocalizedAsync(Player player, string en, string vi)
    {
        // Vietnamese when the culture's two-letter name is "vi", English otherwise.
        var isVi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
        return player.ShowBlueMessageAsync(isVi ? vi : en);
    }

    private QolStore GetStore(QolConfiguration cfg) => _store ??= QolStore.Open(cfg.FileName);
}
