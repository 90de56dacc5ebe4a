/*
 * Clears the vault PIN once the account password matches its BCrypt hash. A missing account or a
 * wrong password only sends a failure response.
 */
using RENVOLOR.GameLogic.Views.Vault;

namespace RENVOLOR.GameLogic.PlayerActions.Vault;

public class RemoveVaultPinAction
{
	public async ValueTask RemovePinAsync(
		Player player,
		string accountPassword)
	{
		var account = player.Account;

		if (account is not null && BCrypt.Net.BCrypt.Verify(accountPassword, account.PasswordHash))
		{
			// The vault is unlocked in the same step, so the client gets a state refresh rather
			// than a lock-change response.
			account.VaultPassword = string.Empty;
			player.IsVaultLocked = false;
			await player.InvokeViewPlugInAsync<IUpdateVaultStatePlugIn>(p => p.UpdateStateAsync()).ConfigureAwait(false);
		}
		else
		{
			await player.InvokeViewPlugInAsync<IShowVaultLockChangeResponse>(p => p.ShowResponseAsync(VaultLockChangeResult.RemovePinFailedByWrongPassword)).ConfigureAwait(false);
		}
	}
}
