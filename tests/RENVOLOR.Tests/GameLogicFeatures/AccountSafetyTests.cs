/*
 * Checks that wrong PINs count down the allowed tries and that the last allowed wrong PIN locks
 * the account. While the lockout lasts, even the correct PIN is refused.
 */
namespace RENVOLOR.Tests.GameLogicFeatures;

using RENVOLOR.GameLogic.PlugIns.AccountSafety;

public class AccountSafetyTests
{
    [Fact]
    public void TheLastAllowedWrongPinLocksTheAccountOut()
    {
        // Two tries and a 15-minute lockout: the second wrong PIN locks until now + 15 minutes.
        var engine = new AccountSafetyEngine(new AccountSafetyConfiguration { MaxWrongTries = 2, LockoutMinutes = 15 }, new AccountSafetyStore());
        var stored = AccountSafetyEngine.HashPin("1234");
        var now = DateTime.UtcNow;

        var first = engine.CheckPin("player", stored, "1111", now);
        var second = engine.CheckPin("player", stored, "2222", now);
        // One minute later the lockout still runs, so the correct PIN is still refused.
        var correctDuringLockout = engine.CheckPin("player", stored, "1234", now.AddMinutes(1));

        Assert.Equal((PinCheckResult.Wrong, 1), (first.Result, first.TriesLeft));
        Assert.Equal((PinCheckResult.LockedOut, now.AddMinutes(15)), (second.Result, second.LockedOutUntilUtc));
        Assert.Equal(PinCheckResult.LockedOut, correctDuringLockout.Result);
    }
}
