using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.CashShop;

/// <summary>
/// Gives Goblin Points for play time: every interval a character of at least the minimum level spends
/// in the world, its account gets the points.
/// </summary>
[PlugIn]
[Display(Name = "Goblin Points for play time", Description = "Every interval of play time, each character of at least the minimum level gets the points.")]
[Guid("3B6F0E2D-8A41-4C7E-B95D-1F2A6C8E4D73")]
public class GoblinPointsForPlayTimePlugIn : IPeriodicTaskPlugIn, ISupportCustomConfiguration<GoblinPointsForPlayTimeConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    /// <summary>
    /// When each player's current interval started. Weak keys let an entry go with its player.
    /// </summary>
    private readonly ConditionalWeakTable<Player, StrongBox<DateTime>> _intervalStart = new();

    /// <inheritdoc />
    public GoblinPointsForPlayTimeConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var configuration = this.Configuration ??= new GoblinPointsForPlayTimeConfiguration();
        var now = DateTime.UtcNow;
        foreach (var player in await gameContext.GetPlayersAsync().ConfigureAwait(false))
        {
            // Time outside the world (character selection, login screen) is no play time: the
            // interval starts again when the player is back.
            if (!IsInWorld(player) || player.Account is not { } account)
            {
                this._intervalStart.Remove(player);
                continue;
            }

            var start = this._intervalStart.GetValue(player, _ => new StrongBox<DateTime>(now));
            if (now - start.Value < configuration.Interval
                || (player.Attributes?[Stats.Level] ?? 0) < configuration.MinimumLevel)
            {
                continue;
            }

            start.Value = now;
            account.SetCashShopCoins(CashShopCoinType.GoblinPoints, Math.Min((long)account.GoblinPoints + configuration.Points, int.MaxValue));
            player.Logger.LogDebug("{Player} got {Points} Goblin Points for play time.", player, configuration.Points);
            await player.ShowLocalizedBlueMessageAsync(nameof(Properties.PlayerMessage.GoblinPointsForPlayTime)).ConfigureAwait(false);
        }
    }

    /// <summary>In the world: entered it and not left for the character selection, the login screen or the exit; a trade or an NPC dialog is play time too.</summary>
    private static bool IsInWorld(Player player)
        => player.PlayerState.CurrentState is var state
           && state != PlayerState.Initial && state != PlayerState.LoginScreen && state != PlayerState.Authenticated
           && state != PlayerState.CharacterSelection && state != PlayerState.Disconnected && state != PlayerState.Finished;

    /// <inheritdoc />
    public void ForceStart()
    {
    }

    /// <inheritdoc />
    public object CreateDefaultConfig() => new GoblinPointsForPlayTimeConfiguration();
}
