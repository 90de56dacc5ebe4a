namespace RENVOLOR.GameLogic.PlugIns.Arena;

using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;
using RENVOLOR.GameLogic.Properties;

/// <summary>
/// The arena's rule hooks: no attack against the opponent party or your own party, a kill on the opposing side
/// counts and is struck off the ledger, and a fallen party member comes back at the arena gate rather than a save point.
/// </summary>
/// <remarks>
/// The prevention and the kill rulings live here, beside the rule that needs them, through the core's
/// attack-restriction, kill-penalty and spawn-gate slots. The lifecycle — teams, guild duels, royale — is the
/// <see cref="ArenaPlugIn"/>'s.
/// </remarks>
[PlugIn]
[Guid("3F9B6E14-27C8-4A5D-B0E1-8C4D7A2F6B93")]
[Display(Name = nameof(PlugInResources.ArenaTeamRulesPlugIn_Name), Description = nameof(PlugInResources.ArenaTeamRulesPlugIn_Description), ResourceType = typeof(PlugInResources))]
public sealed class ArenaTeamRulesPlugIn : IPlayerAttackRestrictionPlugIn, IPlayerKillPenaltyExemptionPlugIn,
    IPlayerSpawnGateSelectionPlugIn, IAttackableGotKilledPlugIn
{
    /// <inheritdoc/>
    public void CheckAttack(Player attacker, Player defender, CancelEventArgs eventArgs)
    {
        // Each check only ever sets Cancel to true, so a block from any running mode, or from
        // another plug-in, is kept.
        if (TeamsOf(attacker) is { } teams && teams.PreventsAttack(attacker, defender))
        {
            eventArgs.Cancel = true;
        }

        if (RoyaleOf(attacker) is { } royale && royale.PreventsAttack(attacker, defender))
        {
            eventArgs.Cancel = true;
        }

        // The guild duel rule: against the rival guild members or a fellow guild member, nothing.
        if (GuildWarOf(attacker) is { } wars && wars.PreventsAttack(attacker, defender))
        {
            eventArgs.Cancel = true;
        }
    }

    /// <inheritdoc/>
    public void CheckExemption(Player attacker, Player defender, PlayerKillPenaltyExemptionArgs eventArgs)
    {
        // As with attacks, exemption is only ever switched on, never back off.
        if (TeamsOf(attacker) is { } teams && teams.AreOpponents(attacker, defender))
        {
            eventArgs.IsExempted = true; // No murder count.
        }

        if (RoyaleOf(attacker) is { } royale && royale.AreOpponents(attacker, defender))
        {
            eventArgs.IsExempted = true;
        }

        // A guild duel kill on the rival members never counts against the killer.
        if (GuildWarOf(attacker) is { } wars && wars.AreOpponents(attacker, defender))
        {
            eventArgs.IsExempted = true;
        }
    }

    /// <inheritdoc/>
    public ValueTask SelectSpawnGateAsync(Player player, SpawnGateSelectionArgs args)
    {
        // The respawn seat of a running team battle, royale or guild war comes first.
        if ((TeamsOf(player)?.RespawnGateOf(player) ?? RoyaleOf(player)?.RespawnGateOf(player)
            ?? GuildWarOf(player)?.RespawnGateOf(player)) is { } seat)
        {
            // The seats are tried in order: team battle, then royale, then guild war. The first
            // seat found replaces any gate already chosen.
            args.Gate = seat;
        }
        else if (args.Gate == null && ArenaRules.Active
            && ArenaPlugIn.Get(player.GameContext) is { } arena)
        {
            // Anyone on the arena map without another gate comes back at the arena gate.
            var config = arena.Configuration ?? new ArenaConfiguration();
            // The arena gate is used only when no other gate was chosen. The live map is checked
            // first and the character's saved map is the fallback.
            if ((player.CurrentMap?.Definition.Number ?? player.SelectedCharacter?.CurrentMap?.Number)
                    is { } mapNumber && mapNumber == config.MapNumber)
            {
                args.Gate = config.HomeGate(player.GameContext.Configuration);
            }
        }

        return ValueTask.CompletedTask;
    }

    /// <inheritdoc/>
    public async ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker? killer)
    {
        if (killed is not Player fallen)
        {
            return; // A monster kill is nobody's goal.
        }

        // A kill by a surrogate is credited to its owner.
        var killerPlayer = killer as Player ?? (killer as IPlayerSurrogate)?.Owner;
        // Team and guild-war scoring need a killing player; a death with no player killer scores
        // nothing there.
        if (killerPlayer is not null && TeamsOf(fallen) is { } teams)
        {
            await teams.KilledAsync(fallen, killerPlayer).ConfigureAwait(false);
        }

        if (killerPlayer is not null && GuildWarOf(fallen) is { } guildWar)
        {
            await guildWar.KilledAsync(fallen, killerPlayer).ConfigureAwait(false);
        }

        // The royale is told of every fall, even one with no killer.
        if (RoyaleOf(fallen) is { } royale)
        {
            await royale.FellAsync(fallen, killerPlayer).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Each accessor gives null unless the arena rules are active and that mode is running, so
    /// every hook above does nothing outside a running mode.
    /// </summary>
    private static ArenaGuildWar? GuildWarOf(Player player)
        => ArenaRules.Active && ArenaPlugIn.Get(player.GameContext) is { GuildWar.Running: true } arena
            ? arena.GuildWar : null;

    private static ArenaRoyale? RoyaleOf(Player player)
        => ArenaRules.Active && ArenaPlugIn.Get(player.GameContext) is { Royale.Running: true } arena
            ? arena.Royale : null;

    private static ArenaTeams? TeamsOf(Player player)
        => ArenaRules.Active && ArenaPlugIn.Get(player.GameContext) is { Teams.BattleRunning: true } arena
            ? arena.Teams : null;
}
