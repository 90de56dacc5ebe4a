using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The respawn of a player after its death.
/// </summary>
public partial class Player
{
    /// <summary>
    /// The time after which a dead player respawns, when <see cref="RespawnDelay"/> isn't set.
    /// </summary>
    public static readonly TimeSpan DefaultRespawnDelay = TimeSpan.FromSeconds(3);

    /// <summary>
    /// Respawns the dead player after its respawn delay, with full health, shield and mana: at the spawn gate which
    /// the <see cref="IPlayerSpawnGateSelectionPlugIn"/>s select, else at a spawn gate of the safezone map of its map.
    /// </summary>
    /// <returns>The task.</returns>
    public async Task RespawnAfterDeathAsync()
    {
        try
        {
            await Task.Delay(this.RespawnDelay ?? DefaultRespawnDelay).ConfigureAwait(false);
            if (!this.IsConnected || this.Attributes is not { } attributes || this.IsAlive)
            {
                return;
            }

            var args = new SpawnGateSelectionArgs();
            if (this.GameContext.PlugInManager.GetPlugInPoint<IPlayerSpawnGateSelectionPlugIn>() is { } plugIn)
            {
                await plugIn.SelectSpawnGateAsync(this, args).ConfigureAwait(false);
            }

            if (this.DuelRoom is { State: DuelState.Completed })
            {
                // The loser of a finished duel, who spawns at its exit, is free for another duel.
                this.DuelRoom = null;
            }

            attributes[Stats.CurrentHealth] = attributes[Stats.MaximumHealth];
            attributes[Stats.CurrentShield] = attributes[Stats.MaximumShield];
            attributes[Stats.CurrentMana] = attributes[Stats.MaximumMana];
            if ((args.Gate ?? this.GetDefaultSpawnGate()) is { } gate)
            {
                await this.WarpToAsync(gate).ConfigureAwait(false);
            }
        }
        catch (Exception ex)
        {
            this.Logger.LogError(ex, "The respawn of {Player} failed.", this.Name);
        }
    }

    internal ExitGate? GetDefaultSpawnGate()
    {
        var map = this.CurrentMap?.Definition;
        return (map?.SafezoneMap ?? map)?.ExitGates.FirstOrDefault(gate => gate.IsSpawnGate);
    }
}
