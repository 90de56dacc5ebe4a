using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The player killer state of a player, which follows its <see cref="OutlawPoints"/>.
/// </summary>
public partial class Player
{
    /// <summary>
    /// Counts the kill of another player against this player: its outlaw points rise and with them its hero state,
    /// unless it is no field kill (but one of an arena battle, duel, castle siege, mini game or guild war, as the
    /// activity log tells them apart), the killed player is a player killer (chosen) or an
    /// <see cref="IPlayerKillPenaltyExemptionPlugIn"/> exempts the kill.
    /// </summary>
    /// <param name="killed">The killed player.</param>
    public void CountPlayerKill(Player killed)
    {
        if (killed == this || this.SelectedCharacter is not { } character || killed.SelectedCharacter is not { } killedCharacter
            || killedCharacter.State >= HeroState.PlayerKiller1stStage
            || PlugIns.ActivityLog.ActivityLogPlugIn.ResolvePvpMode(this, killed) != PlugIns.ActivityLog.ActivityPvpMode.Field)
        {
            return;
        }

        var args = new PlayerKillPenaltyExemptionArgs();
        this.GameContext.PlugInManager.GetPlugInPoint<IPlayerKillPenaltyExemptionPlugIn>()?.CheckExemption(this, killed, args);
        if (args.IsExempted)
        {
            return;
        }

        character.PlayerKillCount++;
        character.StateRemainingSeconds = OutlawPoints.GetPointsAfterKill(character.State, character.StateRemainingSeconds);
        character.State = OutlawPoints.GetState(character.StateRemainingSeconds);
    }

    /// <summary>
    /// Lowers the outlaw points of a player killer or warned player for a killed monster; without points left, the
    /// player is normal again.
    /// </summary>
    /// <param name="monsterLevel">The level of the killed monster.</param>
    public void CountMonsterKill(int monsterLevel)
    {
        if (this.SelectedCharacter is not { State: > HeroState.Normal } character)
        {
            return;
        }

        character.StateRemainingSeconds = Math.Max(0, character.StateRemainingSeconds - OutlawPoints.GetMonsterKillPoints(monsterLevel));
        character.State = OutlawPoints.GetState(character.StateRemainingSeconds);
    }
}
