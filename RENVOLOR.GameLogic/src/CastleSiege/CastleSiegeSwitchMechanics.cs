/*
 * Pushes castle siege switch occupancy and crown availability to players' views.
 * SendSwitchInfoAsync builds one record per spawned switch and recomputes crown readiness, which
 * also updates the crowns' states. It then broadcasts only the records that differ from the cached
 * SwitchInfoStates, plus the crown flag if it changed. SynchronizePlayerAsync sends the full
 * current picture to a single player and leaves the cache and last-sent flag untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.CastleSiege.NPC;
using RENVOLOR.GameLogic.Views.CastleSiege;

namespace RENVOLOR.GameLogic.CastleSiege;

public static class CastleSiegeSwitchMechanics
{
    public static async ValueTask SendSwitchInfoAsync(CastleSiegeContext context)
    {
        List<CastleSiegeSwitchInfo> switches = CollectSwitchInfos(context);
        bool crownAvailable = SynchronizeCrownAvailability(context);
        // A switch is resent when its ObjectId is not cached yet or its record differs by Equals;
        // for example, an occupant leaving turns the occupied flag off and empties both names, so
        // the record no longer matches.
        var deliveries = switches
            .Where(info => !context.SwitchInfoStates.TryGetValue(info.ObjectId, out CastleSiegeSwitchInfo existing) ||
                           !Equals(info, existing))
            .ToList();
        bool crownChanged = context.LastSentCrownAvailability != crownAvailable;

        if (deliveries.Count > 0 || crownChanged)
        {
            await context.BroadcastAsync(async player =>
            {
                foreach (CastleSiegeSwitchInfo switchInfo in deliveries)
                {
                    await player.InvokeViewPlugInAsync<ICastleSiegeSwitchInfoPlugIn>(plugin =>
                        plugin.ShowSwitchInfoAsync(switchInfo)).ConfigureAwait(false);
                }

                if (crownChanged)
                {
                    await player.InvokeViewPlugInAsync<ICastleSiegeCrownStatePlugIn>(plugin =>
                        plugin.ShowCrownStateAsync(crownAvailable)).ConfigureAwait(false);
                }
            }).ConfigureAwait(false);

            // The cache is rebuilt from the full list rather than the deliveries, so switches that
            // are no longer spawned drop out. When nothing changed, this block is skipped and the
            // cache stays as it was.
            context.SwitchInfoStates.Clear();
            foreach (CastleSiegeSwitchInfo switchInfo in switches)
            {
                context.SwitchInfoStates[switchInfo.ObjectId] = switchInfo;
            }

            context.LastSentCrownAvailability = crownAvailable;
        }
    }

    public static async ValueTask SynchronizePlayerAsync(CastleSiegeContext context, Player player)
    {
        foreach (CastleSiegeSwitchInfo switchInfo in CollectSwitchInfos(context))
        {
            await player.InvokeViewPlugInAsync<ICastleSiegeSwitchInfoPlugIn>(plugin =>
                plugin.ShowSwitchInfoAsync(switchInfo)).ConfigureAwait(false);
        }

        await player.InvokeViewPlugInAsync<ICastleSiegeCrownStatePlugIn>(plugin =>
            plugin.ShowCrownStateAsync(CastleSiegeSwitchMechanics.IsCrownAccessReady(context))).ConfigureAwait(false);
    }

    private static List<CastleSiegeSwitchInfo> CollectSwitchInfos(CastleSiegeContext context)
    {
        // Records come out in SwitchIndex order. SwitchIndex is also used to look up the occupant,
        // so every spawned switch's index must be valid for SwitchUsers.
        return context.NpcController.Npcs.Select(npc => npc.SpawnedInstance)
            .OfType<CastleSiegeSwitch>()
            .OrderBy(sw => sw.SwitchIndex)
            .Select(sw => BuildSwitchInfo(context, sw, context.SwitchUsers[sw.SwitchIndex]))
            .ToList();
    }

    private static CastleSiegeSwitchInfo BuildSwitchInfo(
        CastleSiegeContext context,
        CastleSiegeSwitch switchObject,
        Player? occupant)
    {
        CastleSiegeJoinSide side = occupant is null
            ? CastleSiegeJoinSide.None
            : context.GetPlayerJoinSide(occupant);
        // The guild name is empty when there is no occupant, the occupant has no guild status, or
        // the guild is not a known participant.
        string guildName = occupant?.GuildStatus is null
            ? string.Empty
            : context.GetParticipant(occupant.GuildStatus.GuildId)?.GuildName ?? string.Empty;
        return new CastleSiegeSwitchInfo(
            switchObject.Id,
            occupant is not null,
            side,
            guildName,
            occupant?.Name ?? string.Empty);
    }

    private static bool SynchronizeCrownAvailability(CastleSiegeContext context)
    {
        // This runs on every send, even when nothing is broadcast. It stores the flag on the
        // context and sets each spawned crown to Idle when ready, or Locked otherwise.
        context.IsCrownAvailable = IsCrownAccessReady(context);
        foreach (CastleSiegeCrown crown in context.NpcController.Npcs.Select(npc => npc.SpawnedInstance)
                     .OfType<CastleSiegeCrown>())
        {
            crown.State = context.IsCrownAvailable
                ? CastleSiegeCrownState.Idle
                : CastleSiegeCrownState.Locked;
        }

        return context.IsCrownAvailable;
    }

    /// <summary>
    /// Access is ready only if slots 0 and 1 both hold living players with a guild status and both
    /// are on the same side, which must be neither None nor Defense. Two living attackers on one
    /// side give true; if either is dead, the result is false.
    /// </summary>
    private static bool IsCrownAccessReady(CastleSiegeContext context)
    {
        Player? first = context.SwitchUsers[0];
        Player? second = context.SwitchUsers[1];
        if (first is not { IsAlive: true, GuildStatus: not null } ||
            second is not { IsAlive: true, GuildStatus: not null })
        {
            return false;
        }

        CastleSiegeJoinSide side = context.GetPlayerJoinSide(first);
        return side is not (CastleSiegeJoinSide.None or
                            CastleSiegeJoinSide.Defense) &&
               context.GetPlayerJoinSide(second) == side;
    }
}
