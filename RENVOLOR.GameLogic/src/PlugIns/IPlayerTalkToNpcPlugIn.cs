using RENVOLOR.GameLogic.NPC;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plugins which will be executed when a player talks to an npc.
/// </summary>
[PlugInPoint("Player talks to NPC", "Plugins which will be executed when a player talks to an npc.")]
[System.Runtime.InteropServices.GuidAttribute("95E5446D-10D9-4399-BF98-D32808D2BBD1")]
public interface IPlayerTalkToNpcPlugIn
{
    /// <summary>
    /// Executed when a player is going to talk with an npc.
    /// </summary>
    /// <param name="player">The player talking to an npc.</param>
    /// <param name="npc">The npc player is going to talk to.</param>
    /// <param name="eventArgs">The event arguments.</param>
    ValueTask PlayerTalksToNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs);
}
