/*
 * Holds one player's speed-hack bookkeeping: attack tokens, several timestamps, a violation score,
 * the last client tick count, alert history and a walk-speed window. SpeedHackViolationRecorder
 * reads and changes these fields while holding Lock.
 */
namespace RENVOLOR.GameLogic.PlugIns;

internal sealed class SpeedHackState(double maxAttackTokens)
{
    public object Lock { get; } = new();
    public double AttackTokens { get; set; } = maxAttackTokens;
    public long? LastAttackTokenUpdateTimestamp { get; set; }
    public long? LastAlertTimestamp { get; set; }
    public double ViolationScore { get; set; }
    public long? LastScoreUpdateTimestamp { get; set; }
    public long? LastPingTimestamp { get; set; }
    public uint? LastClientTickCount { get; set; }
    /// <summary>
    /// Timestamps of accepted alerts, oldest first, which the recorder trims to its warning history
    /// window.
    /// </summary>
    public Queue<long> AlertTimes { get; } = [];
    public WalkSpeedWindow WalkWindow { get; } = new();

    public void ResetWalk() => WalkWindow.Clear();
}
