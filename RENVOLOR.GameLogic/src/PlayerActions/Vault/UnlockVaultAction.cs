/*
 * Checks a vault unlock PIN and sends exactly one result response. The check goes through the
 * account safety plug-in when one is registered; otherwise the PIN is compared against the
 * account's stored vault password.
 */
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.GameLogic.Views.Vault;

namespace RENVOLOR.GameLogic.PlayerActions.Vault;

public class UnlockVaultAction
{
	public async ValueTask UnlockVaultAsync(
		Player player,
		string pin)
	{
		VaultLockChangeResult result;
		var safety = AccountSafetyPlugIn.Get(player.GameContext);
		if (safety is not null)
		{
			// Checked by the account safety plug-in; non-numeric input counts as -1.
			var check = await safety.EnterPinAsync(
				player,
				AccountSafetyEngine.PinOf(int.TryParse(pin, out var pinNumber) ? pinNumber : -1),
				unlocksVault: false).ConfigureAwait(false);
			// NoPin also counts as success. Unlike the fallback below, this branch does not clear
			// IsVaultLocked itself.
			result = check.Result is PinCheckResult.Ok or PinCheckResult.NoPin
				? VaultLockChangeResult.Unlocked
				: VaultLockChangeResult.UnlockFailedByWrongPin;
		}
		else if (AccountSafetyEngine.PinMatches(player.Account?.VaultPassword, pin))
		{
			player.IsVaultLocked = false;
			result = VaultLockChangeResult.Unlocked;
		}
		else
		{
			result = VaultLockChangeResult.UnlockFailedByWrongPin;
		}
		// Every branch assigns result, so one response is sent on each path.
		await player.InvokeViewPlugInAsync<IShowVaultLockChangeResponse>(p => p.ShowResponseAsync(result)).ConfigureAwait(false);
	}
}
