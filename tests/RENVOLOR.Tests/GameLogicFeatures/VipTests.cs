namespace RENVOLOR.Tests.GameLogicFeatures;

using RENVOLOR.GameLogic.PlugIns.Vip;

public class VipTests
{
    [Fact]
    public void APurchaseIsRefusedForWantOfCoins()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var configuration = new VipConfiguration { Enabled = true };
            var rules = new VipRules(configuration, VipStateStore.Open(Path.Combine(dir, "vip.json")));

            var quote = rules.Quote("player", 1, 30, 19_999, DateTime.UtcNow);

            Assert.Equal((VipRuleResult.InsufficientCoins, null), (quote.Result, quote.Plan));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
