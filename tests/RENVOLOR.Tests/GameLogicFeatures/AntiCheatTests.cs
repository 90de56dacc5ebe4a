/*
 * Checks that attacks faster than the minimum interval for the attack speed are reported. Once the
 * strike count reaches the configured limit, disconnect is asked for.
 */
namespace RENVOLOR.Tests.GameLogicFeatures;

using RENVOLOR.GameLogic.PlugIns.AntiCheat;

public class AntiCheatTests
{
    [Fact]
    public void TooFastAttacksAreFlaggedAndTheLastAllowedStrikeReachesTheThreshold()
    {
        var config = new AntiCheatConfiguration { Enabled = true, StrikesBeforeDisconnect = 2 };
        // The same list is passed to each call and keeps the strikes between them.
        var strikes = new List<DateTime>();
        var now = DateTime.UtcNow;

        // With attack speed 200 the minimum interval is (420 - 90) * 0.7 = 231 ms.
        var slowEnough = AntiCheatEngine.EvaluateAttack(config, 240, 200, 0, strikes, now);
        // 100 ms is below 231 ms, so this is the first strike, one short of the limit of 2.
        var first = AntiCheatEngine.EvaluateAttack(config, 100, 200, 0, strikes, now);
        // The second fast attack reaches the limit of 2 and asks for a disconnect.
        var second = AntiCheatEngine.EvaluateAttack(config, 100, 200, 0, strikes, now.AddSeconds(1));

        Assert.False(slowEnough.ShouldReport);
        Assert.Equal(("AttackRate", false), (first.ViolationType, first.Disconnect));
        Assert.True(second.Disconnect);
    }
}
