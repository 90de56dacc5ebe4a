using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.MiniGames;
using System;
using System.Threading.Tasks;
using Guid = System.Runtime.InteropServices.GuidAttribute;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Spawns a player of a running mini game at the spot the game assigns to him.
/// </summary>
[PlugIn]
[Display(Name = "MiniGameSpawnGatePlugIn", Description = "Spawns a player of a running mini game at the spot the game assigns to him.")]
[Guid("A3F5C7D9-1B4E-4A28-9C6D-0E8B2F5A7C41")]
public class MiniGameSpawnGatePlugIn : IPlayerSpawnGateSelectionPlugIn
{
    #region Methods

    /// <summary>
    /// Leaves the gate unchanged if an earlier plug-in already set one, if the player's mini game
    /// is not in the Playing state, or if the game returns no gate.
    /// </summary>
    public ValueTask SelectSpawnGateAsync(Player player, SpawnGateSelectionArgs args)
    {
        if (args.Gate is not null)
            return ValueTask.CompletedTask; // another plug-in already chose a gate

        var miniGame = player.CurrentMiniGame;
        if (miniGame is { State: MiniGameState.Playing })
        {
            var gate = miniGame.GetSpawnGate(player);
            if (gate is not null)
                args.Gate = gate;
        }

        return ValueTask.CompletedTask;
    }

    #endregion
}
