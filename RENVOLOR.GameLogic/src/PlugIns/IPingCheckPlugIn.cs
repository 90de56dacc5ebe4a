namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Is called to observe client ping consistency.
/// </summary>
[PlugInPoint("Ping check", "Is called to observe client ping consistency.")]
[System.Runtime.InteropServices.GuidAttribute("B3A4C5D6-E7F8-4A9B-8C0D-1E2F3A4B5C6D")]
public interface IPingCheckPlugIn
{
    /// <summary>
    /// Executed when a player responds with a ping request.
    /// </summary>
    /// <param name="player">The player which responded with a ping request.</param>
    /// <param name="tickCount">The tick count extracted from the packet.</param>
    /// <param name="attackSpeed">The attack speed extracted from the packet.</param>
    ValueTask PingCheatCheckAsync(Player player, uint tickCount, ushort attackSpeed);
}
