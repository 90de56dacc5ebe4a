/*
 * Checks the elemental multiplier in both directions between Fire and Darkness.
 */
using RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

namespace RENVOLOR.Tests.GameLogic;

public class SeasonNineSystemsTests
{
    [Fact]
    public void FireBeatsDarknessAndLosesHalfTheBonusTheOtherWayRound()
    {
        var advantage = SeasonNineSystemsEngine.CalculateElementalMultiplier(PentagramElement.Fire, PentagramElement.Darkness, 20);
        var disadvantage = SeasonNineSystemsEngine.CalculateElementalMultiplier(PentagramElement.Darkness, PentagramElement.Fire, 20);

        // A bonus of 20 gives 1.2 when Fire attacks Darkness, and half of it, a 10 % loss, gives
        // 0.9 the other way round.
        Assert.Equal(1.2, advantage, 9);
        Assert.Equal(0.9, disadvantage, 9);
    }
}
