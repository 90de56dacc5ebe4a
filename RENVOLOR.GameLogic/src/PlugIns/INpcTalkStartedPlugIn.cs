using RENVOLOR.GameLogic.NPC;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which are called when a player starts talking to any NPC.
/// </summary>
[PlugInPoint("NPC talk started", "Plugins which are called when a player starts talking to any NPC.")]
[System.Runtime.InteropServices.GuidAttribute("3F7C2A90-6B1E-4D58-9A24-E81C05B7D3F6")]
public interface INpcTalkStartedPlugIn
{
    /// <summary>
    /// Executed when a player starts talking to an NPC (regular talking, teleporter or merchant).
    /// </summary>
    /// <param name="player">The player who talks to the NPC.</param>
    /// <param name="npc">The NPC the player talks to.</param>
    ValueTask NpcTalkStartedAsync(Player player, NonPlayerCharacter npc);
}
