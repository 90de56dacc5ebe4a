/*
 * Sets a new vault PIN, but only for a loaded account whose vault is unlocked, and only after the
 * account password matches its BCrypt hash. On success the new value is stored, the account safety
 * plug-in is told if it is registered, and the client gets the Unlocked response.
 */
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.GameLogic.Views.Vault;

namespace RENVOLOR.GameLogic.PlayerActions.Vault;

public class SetVaultPinAction
{
	public async ValueTask SetPinAsync(
		Player player,
		string newPin,
		string accountPassword)
	{
		var account = player.Account;
		// A locked vault is refused before the password is checked. It gets the same result that a
		// wrong password gets below.
		if (account is null || player.IsVaultLocked)
		{
			await player.InvokeViewPlugInAsync<IShowVaultLockChangeResponse>(p => p.ShowResponseAsync(VaultLockChangeResult.SetPinFailedBecauseLock)).ConfigureAwait(false);
			return;
		}

		if (BCrypt.Net.BCrypt.Verify(accountPassword, account.PasswordHash))
		{
			// A numeric PIN is normalized and stored hashed; any other input
			// is stored hashed as trimmed, a blank one as given (no PIN).
			account.VaultPassword = int.TryParse(newPin, out var pinNumber) is true
				&& AccountSafetyEngine.PinOf(pinNumber) is { } pin
				? AccountSafetyEngine.HashPin(pin)
				: AccountSafetyEngine.HasPin(newPin) ? AccountSafetyEngine.HashPin(newPin.Trim()) : newPin;

			AccountSafetyPlugIn.Get(player.GameContext)?.PinSetInGame(player);
			await player.InvokeViewPlugInAsync<IShowVaultLockChangeResponse>(p => p.ShowResponseAsync(VaultLockChangeResult.Unlocked)).ConfigureAwait(false);
		}
		else
		{
			await player.InvokeViewPlugInAsync<IShowVaultLockChangeResponse>(p => p.ShowResponseAsync(VaultLockChangeResult.SetPinFailedBecauseLock)).ConfigureAwait(false);
		}
	}
}
