/*
 * Checks wrong-PIN lockout by calling the account safety engine directly. It also checks that a
 * non-numeric vault PIN goes through the vault actions and is stored hashed. Each test builds its
 * own engine or player.
 */
namespace RENVOLOR.Tests.GameLogicFeatures;

using RENVOLOR.GameLogic.PlayerActions.Vault;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.Tests.GameLogic;

public class AccountSafetyTests
{
    [Fact]
    public void TheLastAllowedWrongPinLocksTheAccountOut()
    {
        // With MaxWrongTries = 2, the first wrong PIN leaves one try. The second wrong PIN locks
        // the account for LockoutMinutes = 15, counted from the time passed to that check.
        var engine = new AccountSafetyEngine(new AccountSafetyConfiguration { MaxWrongTries = 2, LockoutMinutes = 15 }, new AccountSafetyStore());
        var stored = AccountSafetyEngine.HashPin("1234");
        var now = DateTime.UtcNow;

        var first = engine.CheckPin("player", stored, "1111", now);
        var second = engine.CheckPin("player", stored, "2222", now);
        // One minute into the lockout, even the correct PIN gets LockedOut back.
        var correctDuringLockout = engine.CheckPin("player", stored, "1234", now.AddMinutes(1));

        Assert.Equal((PinCheckResult.Wrong, 1), (first.Result, first.TriesLeft));
        Assert.Equal((PinCheckResult.LockedOut, now.AddMinutes(15)), (second.Result, second.LockedOutUntilUtc));
        Assert.Equal(PinCheckResult.LockedOut, correctDuringLockout.Result);
    }

    [Fact]
    public async Task ANonNumericVaultPinIsStoredHashedAndStillUnlocksTheVault()
    {
        var (player, _) = await new GameLogicTestContext().CreatePlayerAsync("player");
        // The account password is set to the hash of "password", and "password" is the value given
        // to SetPinAsync below.
        player.Account!.PasswordHash = AccountSafetyEngine.HashPin("password");

        await new SetVaultPinAction().SetPinAsync(player, "ab1d", "password");
        player.IsVaultLocked = true;
        await new UnlockVaultAction().UnlockVaultAsync(player, "ab1d");

        // The stored vault password must begin with "$2", so it is not the plain "ab1d".
        Assert.StartsWith("$2", player.Account.VaultPassword);
        Assert.False(player.IsVaultLocked);
    }
}
