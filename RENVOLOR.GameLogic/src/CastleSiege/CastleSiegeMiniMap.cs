/*
 * Sends siege mini-map data while the siege is enabled and in progress. Each joined player with a
 * known side adds a position to that side's list, and each of them whose participating alliance
 * master resolves receives their own side's list plus one shared list of living gates and statues.
 * Positions are captured once per broadcast, the NPC list is built once, and all recipients are
 * sent to concurrently.
 */
namespace RENVOLOR.GameLogic.CastleSiege;

using System.Collections.Concurrent;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.CastleSiege.Actions;
using RENVOLOR.GameLogic.CastleSiege.NPC;
using RENVOLOR.GameLogic.Views.CastleSiege;

/// <summary>
/// Broadcasts compact castle siege mini-map positions during the siege.
/// </summary>
public static class CastleSiegeMiniMap
{
    /// <summary>
    /// Caps one side's list; players past this count in enumeration order are left off the map but
    /// still receive it.
    /// </summary>
    private const int MaximumPlayersPerSide = 1000;

    /// <summary>
    /// Sends the positions of each side's players and of the gates and statues to the participating players.
    /// </summary>
    /// <param name="context">The siege context.</param>
    /// <returns>A task.</returns>
    public static async ValueTask BroadcastAsync(CastleSiegeContext context)
    {
        if (!context.Configuration.Enabled || context.CurrentState != CastleSiegeState.CastleSiegeInProgress)
        {
            return;
        }

        // Position is captured here once, so grouping and sending use the same snapshot; Unknown
        // sides are dropped from both map and recipients.
        var entries = context.GetAllJoinedPlayers()
            .Select(player => new { Player = player, Side = context.GetPlayerJoinSide(player), player.Position })
            .Where(entry => entry.Side is not CastleSiegeJoinSide.Unknown)
            .ToList();
        // Players without a resolved alliance master still appear on their side's map but receive
        // nothing.
        var players = entries
            .Where(entry => CastleSiegeGuildResolver.ResolveParticipatingAllianceMaster(entry.Player, context) is not null)
            .ToList();
        // With no recipients, the NPC snapshot and grouping are skipped.
        if (players.Count == 0)
        {
            return;
        }

        var npcs = BuildNpcSnapshot(context);
        // Recipients come from the grouped entries, so every recipient's side is a key and the
        // lookup at the send cannot miss.
        var positionsBySide = entries
            .GroupBy(entry => entry.Side)
            .ToDictionary(
                group => group.Key,
                group => (IReadOnlyList<CastleSiegeMiniMapPlayerInfo>)group
                    .Take(MaximumPlayersPerSide)
                    .Select(entry => new CastleSiegeMiniMapPlayerInfo(entry.Position.X, entry.Position.Y))
                    .ToList());
        // WhenAll waits for every send, and the await rethrows if any send faulted.
        await Task.WhenAll(players.Select(entry =>
            SendAsync(entry.Player, positionsBySide[entry.Side], npcs).AsTask())).ConfigureAwait(false);
    }

    private static async ValueTask SendAsync(Player player, IReadOnlyList<CastleSiegeMiniMapPlayerInfo> players, IReadOnlyList<CastleSiegeMiniMapNpcInfo> npcs)
    {
        // Each recipient gets player positions before NPC positions.
        await player.InvokeViewPlugInAsync<ICastleSiegeMiniMapPlugIn>(plugIn => plugIn.ShowPlayerPositionsAsync(players)).ConfigureAwait(false);
        await player.InvokeViewPlugInAsync<ICastleSiegeMiniMapPlugIn>(plugIn => plugIn.ShowNpcPositionsAsync(npcs)).ConfigureAwait(false);
    }

    private static List<CastleSiegeMiniMapNpcInfo> BuildNpcSnapshot(CastleSiegeContext context)
    {
        var result = new List<CastleSiegeMiniMapNpcInfo>();
        // Gates are flagged as closed and statues not; both use spawn coordinates rather than
        // current positions.
        AddNpcs(context.NpcController.GetNpcsByMonster(CastleSiegeGate.MonsterNumber), true, result);
        AddNpcs(context.NpcController.GetNpcsByMonster(CastleSiegeStatue.MonsterNumber), false, result);
        return result;
    }

    private static void AddNpcs(
        IEnumerable<CastleSiegeNpcRuntime> npcs,
        bool isClosed,
        List<CastleSiegeMiniMapNpcInfo> result)
    {
        // Dead gates and statues are left out of the snapshot.
        foreach (var npc in npcs.Where(npc => npc.IsAlive))
        {
            result.Add(new CastleSiegeMiniMapNpcInfo(isClosed, npc.Definition.SpawnX, npc.Definition.SpawnY));
        }
    }
}
