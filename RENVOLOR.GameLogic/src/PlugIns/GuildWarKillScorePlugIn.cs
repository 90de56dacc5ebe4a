/*
 * Awards Guild War points when one player kills another player of the opposing guild war team. The
 * points go to the killer's side of the shared guild war score. Killing the opposing guild master
 * is worth two points instead of one.
 */
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns
{
    /// <summary>
    /// Adds Guild War score when a player in a guild war kills a player of the
    /// other side; killing a guild master counts double.
    /// </summary>
    [Guid("2D4E16CD-B7FF-4ED3-B4B1-4AABD04BAD71")]
    [PlugIn]
    [Display(Name = nameof(PlugInResources.GuildWarKillScorePlugIn_Name),
             Description = nameof(PlugInResources.GuildWarKillScorePlugIn_Description),
             ResourceType = typeof(PlugInResources))]
    public class GuildWarKillScorePlugIn : IAttackableGotKilledPlugIn
    {
        public async ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker killer)
        {
            // Both players need a guild war context and different teams; a kill by or of a
            // non-player, or of a teammate, adds nothing.
            if (killer is not Player { GuildWarContext: not null } attacker ||
                killed is not Player { GuildWarContext: not null } deadPlayer ||
                attacker.GuildWarContext.Team == deadPlayer.GuildWarContext.Team)
            {
                return;
            }

            // A dead player with no GuildStatus counts as a regular member, giving 1 point; a
            // guild master gives 2.
            byte points = deadPlayer.GuildStatus?.Position == Interfaces.GuildPosition.GuildMaster
                ? (byte)2
                : (byte)1;

            // Team One's kills raise the first guild score; any other team value raises the
            // second.
            if (attacker.GuildWarContext.Team == GuildWarTeam.One)
            {
                attacker.GuildWarContext.Score.IncreaseFirstGuildScore(points);
            }
            else
            {
                attacker.GuildWarContext.Score.IncreaseSecondGuildScore(points);
            }
        }
    }
}
