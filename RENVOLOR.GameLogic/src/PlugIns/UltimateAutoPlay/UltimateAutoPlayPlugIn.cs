/*
 * Pushes a JSON policy for Ultimate Autoplay to each player's client, built from the plug-in
 * configuration and the player's VIP level. A player gets the policy on entering the world. The
 * periodic task then rechecks VIP levels at most once every five seconds and resends only when a
 * level differs from the last one sent, which is tracked per player in a concurrent dictionary.
 * The first world entry hooks the plug-in manager's configuration and activation events, which
 * rebroadcast the policy to all players in the background. When no active plug-in instance is
 * found, the disabled policy is sent instead.
 */
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.UltimateAutoPlay;

/// <summary>
/// Server control surface for Ultimate Autoplay. Sends the feature policy to the clients.
/// </summary>
[PlugIn]
[System.ComponentModel.DataAnnotations.Display(
    Name = "RENVOLOR Ultimate Autoplay",
    Description = "Controls Free vs VIP access and switches for Ultimate Autoplay features.")]
[Guid("C4E7B1A2-8D3F-4E91-9A2B-7F5C1E3D8904")]
public sealed class UltimateAutoPlayPlugIn : IPlayerStateChangedPlugIn,
                                               IPeriodicTaskPlugIn,
                                               ISupportCustomConfiguration<UltimateAutoPlayConfiguration>,
                                               ISupportDefaultCustomConfiguration
{
    private static readonly TimeSpan VipCheckInterval = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Last VIP level sent to each player. Entries are dropped when a player leaves the world or is
    /// found outside it, so a later check sends the policy again.
    /// </summary>
    private readonly ConcurrentDictionary<Player, int> _lastSentVipLevel = new();
    /// <summary>
    /// Set only by the first WatchSettings call; later calls find it non-null and don't subscribe
    /// again.
    /// </summary>
    private IGameContext? _gameContext;
    /// <summary>
    /// UTC tick count before which ExecuteTaskAsync does nothing; zero lets the next run go ahead
    /// at once.
    /// </summary>
    private long _nextVipCheckTicks;

    public UltimateAutoPlayConfiguration? Configuration { get; set; }

    /// <summary>
    /// Returns null when this plug-in isn't among the active state-changed plug-ins.
    /// </summary>
    public static UltimateAutoPlayPlugIn? Get(IGameContext gameContext) =>
        gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<UltimateAutoPlayPlugIn>().FirstOrDefault();

    public static int GetVipLevel(Player player)
    {
        // Takes the higher of the character's VIP attribute and the account's VIP attribute at the
        // current UTC time, each floored; for example 1.7 and 2.0 give 2, and a missing attribute
        // counts as 0.
        var level = (int)Math.Floor(player.Attributes?[Stats.IsVip] ?? 0f);
        level = Math.Max(level, player.Account is { } account ? (int)Math.Floor(account.GetAccountAttributeValue(Stats.IsVip, DateTime.UtcNow)) : 0);
        // Negative values come out as 0.
        return Math.Max(0, level);
    }

    /// <summary>Legacy boolean view: any positive VIP level.</summary>
    public static bool IsVip(Player player) => GetVipLevel(player) > 0;

    public static ValueTask SendPolicyAsync(Player player)
    {
        var plugIn = Get(player.GameContext);
        // Without an active plug-in the configuration passed is null, so the disabled policy goes
        // out; otherwise a missing configuration is replaced by a default one and stored on the
        // plug-in.
        return SendPolicyAsync(player, plugIn, plugIn is null ? null : plugIn.Configuration ?? (plugIn.Configuration = new UltimateAutoPlayConfiguration()));
    }

    public object CreateDefaultConfig() => new UltimateAutoPlayConfiguration();

    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Entering the world with a character sends the policy, which also records the level sent;
        // any other state forgets that level.
        if (currentState == PlayerState.EnteredWorld && player.SelectedCharacter is not null)
        {
            WatchSettings(player.GameContext);
            await SendPolicyAsync(player, this, Configuration ?? (Configuration = new UltimateAutoPlayConfiguration())).ConfigureAwait(false);
        }
        else if (currentState != PlayerState.EnteredWorld)
        {
            _lastSentVipLevel.TryRemove(player, out _);
        }
    }

    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var now = DateTime.UtcNow;
        // The deadline is read and written with Interlocked, so the VIP scan runs at most about
        // once per VipCheckInterval.
        if (now.Ticks < Interlocked.Read(ref _nextVipCheckTicks)) return;
        Interlocked.Exchange(ref _nextVipCheckTicks, now.Add(VipCheckInterval).Ticks);

        var configuration = Configuration ?? (Configuration = new UltimateAutoPlayConfiguration());
        var players = await gameContext.GetPlayersAsync().ConfigureAwait(false);
        foreach (var player in players)
        {
            // Players without a character or map, or not in the world, lose their recorded level,
            // so their policy is sent again once they qualify.
            if (player.SelectedCharacter is null || player.CurrentMap is null || player.PlayerState.CurrentState != PlayerState.EnteredWorld)
            {
                _lastSentVipLevel.TryRemove(player, out _);
                continue;
            }

            var level = GetVipLevel(player);
            // Skips players whose level matches the last one sent; a change from 0 to 1 differs
            // and triggers a resend.
            if (_lastSentVipLevel.TryGetValue(player, out var previous) && previous == level) continue;

            _lastSentVipLevel[player] = level;
            await SendPolicyAsync(player, this, configuration, level).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Zeroing the deadline makes the next ExecuteTaskAsync run the VIP scan at once.
    /// </summary>
    public void ForceStart() => Interlocked.Exchange(ref _nextVipCheckTicks, 0);

    private static ValueTask SendPolicyAsync(Player player, UltimateAutoPlayPlugIn? plugIn, UltimateAutoPlayConfiguration? configuration,
                                             int? knownVipLevel = null)
    {
        // Reuses the level the periodic task already computed. The level is recorded before
        // sending, so the next scan doesn't resend the same level.
        var vipLevel = knownVipLevel ?? GetVipLevel(player);
        if (plugIn is not null) plugIn._lastSentVipLevel[player] = vipLevel;
        // A null configuration sends the fixed disabled policy. Otherwise the plug-in counts as
        // active and the configuration's own switch decides.
        var json = configuration is null
            ? UltimateAutoPlayPolicyWriter.DisabledPolicyJson
            : UltimateAutoPlayPolicyWriter.Write(configuration, plugInActive: true, vipLevel);

        return player.InvokeViewPlugInAsync<IRenvolorUltimateAutoPlayViewPlugIn>(p =>
            p.ShowUltimateAutoPlayPolicyAsync(json));
    }

    private void WatchSettings(IGameContext gameContext)
    {
        // Only the first context wins the CompareExchange, so the three handlers are attached
        // once.
        if (Interlocked.CompareExchange(ref _gameContext, gameContext, null) is not null) return;
        gameContext.PlugInManager.PlugInConfigurationChanged += OnSettingsChanged;
        gameContext.PlugInManager.PlugInActivated += OnSwitched;
        gameContext.PlugInManager.PlugInDeactivated += OnSwitched;
    }

    private void OnSettingsChanged(object? sender, PlugInConfigurationChangedEventArgs e)
    {
        // Reacts only to this plug-in's own configuration while it's active, and sends defaults
        // when that configuration is null.
        if (e.PlugInType == typeof(UltimateAutoPlayPlugIn) && e.Configuration.IsActive)
            SendToEveryone(e.Configuration.GetConfiguration<UltimateAutoPlayConfiguration>() ?? new UltimateAutoPlayConfiguration());
    }

    private void OnSwitched(object? sender, PlugInEventArgs e)
    {
        // On activation or deactivation, sends the active instance's configuration, or the
        // disabled policy when Get finds none.
        if (e.PlugInType == typeof(UltimateAutoPlayPlugIn) && _gameContext is { } gameContext)
            SendToEveryone(Get(gameContext) is { } plugIn ? plugIn.Configuration ?? new UltimateAutoPlayConfiguration() : null);
    }

    private void SendToEveryone(UltimateAutoPlayConfiguration? configuration)
    {
        var gameContext = _gameContext;
        if (gameContext is null) return;
        // The broadcast runs on the thread pool without being awaited, so the event handler
        // returns at once; failures are logged as warnings and aren't passed to the caller.
        _ = Task.Run(async () =>
        {
            try
            {
                await gameContext.ForEachPlayerAsync(async player =>
                {
                    // Skips players without a character or map.
                    if (player.SelectedCharacter is not null && player.CurrentMap is not null)
                        await SendPolicyAsync(player, this, configuration).ConfigureAwait(false);
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                gameContext.LoggerFactory.CreateLogger<UltimateAutoPlayPlugIn>()
                    .LogWarning(ex, "Couldn't send the new Ultimate Autoplay settings to the players.");
            }
        });
    }
}
