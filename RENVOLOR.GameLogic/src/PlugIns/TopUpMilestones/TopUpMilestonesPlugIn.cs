/*
 * Connects the engine to players and the website dashboard. One engine is cached per configuration
 * instance, and each game context seen in a state change is recorded. When a player enters the
 * world from character selection, a background task delivers their waiting goods. Dashboard claims
 * and retries go through the engine: coins are granted through the mission coin granter, and goods
 * through the gift-code bag grant inside the player's persistence-exclusive section. The store is
 * then saved, and a localized message plus fresh JSON state is sent to the player.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.TopUpMilestones;

/// <summary>
/// Cumulative-VND milestone rewards fed by the account top-up system. The plug-in is disabled by
/// default. Coin rewards are granted through the mission coin granter, and item/Zen rewards go
/// through the bag grant with an owed fallback when the bag is full.
/// </summary>
[PlugIn]
[Display(Name = "RENVOLOR Top-up milestones", Description = "Rewards accounts once per milestone step when cumulative VND top-ups pass thresholds (OFF by default).")]
[Guid("8F32B710-4D6E-49B2-A517-3C8F90D14E55")]
public class TopUpMilestonesPlugIn : IPlayerStateChangedPlugIn,
    ISupportCustomConfiguration<TopUpMilestonesConfiguration>,
    ISupportDefaultCustomConfiguration,
    IDisabledByDefault
{
    /// <summary>
    /// Static, so it is shared by all plug-in instances. It is keyed by game server id, or 0 when
    /// the context is not a server context, and a later player on the same key overwrites the
    /// entry.
    /// </summary>
    private static readonly ConcurrentDictionary<byte, IGameContext> Contexts = new();

    /// <summary>
    /// The cached engine is valid only while Configuration is still the same object it was built
    /// from.
    /// </summary>
    private (TopUpMilestonesConfiguration Configuration, TopUpMilestoneEngine Engine)? _engine;

    public TopUpMilestonesConfiguration? Configuration { get; set; }

    /// <summary>
    /// Returns null when the plug-in is not active in that context's plug-in manager.
    /// </summary>
    public static TopUpMilestonesPlugIn? Get(IGameContext gameContext)
        => gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<TopUpMilestonesPlugIn>().FirstOrDefault();

    public static IReadOnlyCollection<IGameContext> KnownContexts() => Contexts.Values.Distinct().ToList();

    /// <summary>Item-name lookup used by the player state writer.</summary>
    public static Func<short, short, string?> ItemNames(RENVOLOR.DataModel.Configuration.GameConfiguration configuration)
        => (group, number) => configuration.Items.FirstOrDefault(i => i.Group == group && i.Number == number)?.Name.ValueInNeutralLanguage;

    public object CreateDefaultConfig() => new TopUpMilestonesConfiguration();

    public TopUpMilestoneEngine GetEngine()
    {
        // A missing configuration is replaced with defaults and stored back into the property.
        TopUpMilestonesConfiguration configuration = Configuration ??= new();
        // Reuse depends on reference equality. Assigning a new configuration object makes the next
        // call open a store from its FileName and replace the cache. The engine is always built
        // with enabled set to true.
        if (_engine is { } cached && ReferenceEquals(cached.Configuration, configuration))
        {
            return cached.Engine;
        }

        TopUpMilestoneStore store = TopUpMilestoneStore.Open(configuration.FileName);
        TopUpMilestoneEngine created = new(configuration, store, true);
        _engine = (configuration, created);
        return created;
    }

    /// <summary>Pushes the player's milestone state to their website dashboard.</summary>
    public async ValueTask SendStateAsync(Player player, bool requested, string? actionResult = null, string? messageEn = null, string? messageVi = null)
    {
        // Offline, template and bot players, and accounts with an empty login, get no dashboard
        // state.
        if (AccountLoginOf(player) is not { } login)
        {
            return;
        }

        string json = TopUpMilestoneStateWriter.WriteAccountState(GetEngine(), login, ItemNames(player.GameContext.Configuration), actionResult, messageEn, messageVi);
        await player.InvokeViewPlugInAsync<IRenvolorTopUpMilestonesViewPlugIn>(v => v.ShowTopUpMilestonesAsync(json, requested)).ConfigureAwait(false);
    }

    /// <summary>Dashboard-triggered claim: grants coins and delivers completion goods.</summary>
    public async ValueTask<TopUpClaimOutcome?> ClaimAsync(Player player, string stepId)
    {
        // Returns null only when the player has no usable account login.
        if (AccountLoginOf(player) is not { } login)
        {
            return null;
        }

        TopUpMilestoneEngine engine = GetEngine();
        TopUpClaimOutcome outcome = engine.Claim(login, stepId, DateTime.UtcNow);

        // Only an Ok claim triggers grants. The coins go first, then every waiting good is
        // delivered, not just this step's, and then the store is saved with the claim and anything
        // still owed.
        if (outcome.Result == TopUpClaimResult.Ok)
        {
            player.Logger.LogInformation("Top-up milestones: {Player} claimed step {StepId}.", player, outcome.Step?.Id);
            if (outcome.CoinGrant is { } grant)
            {
                await MissionCoinGranter.GrantAsync(player.GameContext, grant, TopUpMilestoneEngine.GrantedBy).ConfigureAwait(false);
            }

            await DeliverOwedAsync(player).ConfigureAwait(false);
            Save();
        }

        // The message is chosen after delivery. If anything is still owed, for example because the
        // bag is full, it says the items are waiting instead of naming the step.
        var (en, vi) = DescribeOutcome(outcome, engine.SnapshotFor(login).Owed.Count > 0);
        bool vietnamese = IsVietnamese(player);
        await player.ShowBlueMessageAsync(vietnamese ? vi : en).ConfigureAwait(false);
        // The enum name, such as "AlreadyClaimed", is passed to the dashboard as the action
        // result.
        await SendStateAsync(player, true, outcome.Result.ToString(), en, vi).ConfigureAwait(false);
        return outcome;
    }

    /// <summary>Dashboard-triggered retry of waiting item/Zen rewards (e.g. after clearing bag space).</summary>
    public async ValueTask TakeOwedAsync(Player player)
    {
        if (AccountLoginOf(player) is null)
        {
            return;
        }

        var (given, left) = await DeliverOwedAsync(player).ConfigureAwait(false);
        Save();
        bool vietnamese = IsVietnamese(player);
        // A remaining count takes priority, so a partial delivery still reports a full bag.
        string en = left > 0 ? "Your bag is full; remaining items are still waiting." : given > 0 ? "Top-up milestone items delivered to your bag." : "No waiting items.";
        string vi = left > 0 ? "Túi đã đầy; vật phẩm còn lại đang chờ chỗ trống." : given > 0 ? "Đã nhận vật phẩm mốc nạp vào túi." : "Không có vật phẩm đang chờ.";
        await player.ShowBlueMessageAsync(vietnamese ? vi : en).ConfigureAwait(false);
        await SendStateAsync(player, true, left > 0 ? "BagFull" : "Ok", en, vi).ConfigureAwait(false);
    }

    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Every state change records the context, before the transition filter below.
        Contexts[(player.GameContext as IGameServerContext)?.Id ?? 0] = player.GameContext;

        // Delivery only runs on the transition from character selection into the world.
        if (currentState != PlayerState.EnteredWorld || previousState != PlayerState.CharacterSelection || AccountLoginOf(player) is null)
        {
            return ValueTask.CompletedTask;
        }

        // The delivery runs as a fire-and-forget task so the state change is not blocked. Its
        // exceptions are logged here because nothing awaits the task.
        _ = Task.Run(async () =>
        {
            try
            {
                var (given, left) = await DeliverOwedAsync(player).ConfigureAwait(false);
                if (given > 0)
                {
                    await player.ShowBlueMessageAsync(
                        IsVietnamese(player) ? "Đã giao vật phẩm mốc nạp đang chờ vào túi." : "Delivered your waiting top-up milestone items.").ConfigureAwait(false);
                }

                // Saving and pushing state are skipped when there was nothing to deliver.
                if (given > 0 || left > 0)
                {
                    Save();
                    await SendStateAsync(player, false).ConfigureAwait(false);
                }
            }
            catch (Exception exception)
            {
                player.Logger.LogWarning(exception, "Top-up milestones: waiting rewards of {Player} could not be delivered.", player);
            }
        });

        return ValueTask.CompletedTask;
    }

    private static bool IsVietnamese(Player player) => player.Culture.TwoLetterISOLanguageName == "vi";

    private static string? AccountLoginOf(Player player)
    {
        // Offline and template players never map to an account, so every caller skips them.
        if (player is OfflinePlayer || player.IsTemplatePlayer)
        {
            return null;
        }

        return player.Account is { IsBot: false } account && account.LoginName is { Length: > 0 } login ? login : null;
    }

    /// <summary>
    /// StepNotFound, the remaining result, falls through to the default arm.
    /// </summary>
    private static (string En, string Vi) DescribeOutcome(TopUpClaimOutcome outcome, bool hasWaitingBag) => outcome.Result switch
    {
        TopUpClaimResult.Ok => hasWaitingBag
            ? ("Milestone claimed! Coins granted; items wait for bag room.", "Đã nhận mốc nạp! Coin đã cộng; vật phẩm đang chờ túi trống.")
            : ($"Milestone claimed: {outcome.Step?.TitleEn}!", $"Đã nhận thưởng mốc nạp: {outcome.Step?.TitleVi}!"),
        TopUpClaimResult.AlreadyClaimed => ("You already claimed this milestone.", "Bạn đã nhận mốc nạp này rồi."),
        TopUpClaimResult.NotReached => ("Your total top-up has not reached this milestone yet.", "Tổng nạp của bạn chưa đạt mốc này."),
        TopUpClaimResult.Disabled => ("Top-up milestones are currently disabled.", "Thưởng mốc nạp hiện đang tắt."),
        _ => ("Milestone step not found.", "Không tìm thấy mốc nạp."),
    };

    /// <summary>
    /// Delivery runs through the player's RunPersistenceExclusiveAsync, so the engine's
    /// take-and-return sequence executes inside that section.
    /// </summary>
    private ValueTask<(int Given, int Left)> DeliverOwedAsync(Player player)
        => player.RunPersistenceExclusiveAsync(() => DeliverOwedLockedAsync(player));

    private async ValueTask<(int Given, int Left)> DeliverOwedLockedAsync(Player player)
    {
        string? login = AccountLoginOf(player);
        // Without a selected character nothing is taken, so the owed list stays intact.
        if (login is null || player.SelectedCharacter is null)
        {
            return (0, 0);
        }

        TopUpMilestoneEngine engine = GetEngine();
        List<RENVOLOR.GameLogic.PlugIns.GiftCodes.GiftCodeOwedReward> keep = [];
        int given = 0;

        // TakeOwed empties the list up front. Each reward is then tried on its own, and a false
        // result or an exception keeps it for return.
        foreach (RENVOLOR.GameLogic.PlugIns.GiftCodes.GiftCodeOwedReward reward in engine.TakeOwed(login))
        {
            try
            {
                if (await RENVOLOR.GameLogic.PlugIns.GiftCodes.GiftCodeRewards.GiveGoodsAsync(player, reward).ConfigureAwait(false))
                {
                    given++;
                }
                else
                {
                    keep.Add(reward);
                }
            }
            catch (Exception exception)
            {
                player.Logger.LogWarning(exception, "Top-up milestones: failed delivering owed reward {Reference} to {Player}.", reward.Reference, player);
                keep.Add(reward);
            }
        }

        // Puts back the failed rewards; an empty list returns without touching the store.
        engine.ReturnOwed(login, keep);
        return (given, keep.Count);
    }

    private void Save()
    {
        // SaveIfChanged runs under the same lock the engine uses for its changes. GetEngine may
        // open a new store here if the configuration object was replaced.
        TopUpMilestoneStore store = GetEngine().Store;
        lock (store.Lock)
        {
            store.SaveIfChanged();
        }
    }
}
