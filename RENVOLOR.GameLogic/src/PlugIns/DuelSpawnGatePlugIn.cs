using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns
{
    /// <summary>When no spawn gate has been chosen yet, a player whose duel is
    /// finishing or completed spawns at the gate the duel room names for
    /// them.</summary>
    [Guid("1D2C8B5A-4E7F-4C93-8B21-6A0E5D9F3C74")]
    [PlugIn]
    [Display(Name = nameof(PlugInResources.DuelSpawnGatePlugIn_Name),
             Description = nameof(PlugInResources.DuelSpawnGatePlugIn_Description),
             ResourceType = typeof(PlugInResources))]
    public class DuelSpawnGatePlugIn : IPlayerSpawnGateSelectionPlugIn
    {
        public ValueTask SelectSpawnGateAsync(Player player, SpawnGateSelectionArgs args)
        {
            // A gate already chosen elsewhere is kept.
            if (args.Gate is not null)
                return ValueTask.CompletedTask;
            var room = player.DuelRoom;
            // Players of a duel in any other state, and players with no duel room, keep the
            // default selection.
            if (room is { State: DuelState.Completed or DuelState.Finishing })
            {
                var gate = room.GetSpawnGate(player);
                // A room that names no gate for this player leaves args unchanged.
                if (gate is not null)
                    args.Gate = gate;
            }
            return ValueTask.CompletedTask;
        }
    }
}
