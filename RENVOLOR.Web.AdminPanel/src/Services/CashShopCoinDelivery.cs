using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.Administration;
using RENVOLOR.Interfaces;
using System.Text.Json.Nodes;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Applies a queued cash-shop coin grant to the player's live character by running the game room's
/// built-in cash-shop-apply operation, so an external payout shows up in-game at once. If they are
/// not online it returns a pending result and guaranteed delivery will apply the grant at next login.
/// </summary>
public class CashShopCoinDelivery {

	private readonly ILoginServer   _loginServer;
	private readonly IServerProvider _serverProvider;

	public CashShopCoinDelivery(ILoginServer loginServer, IServerProvider serverProvider) {
		_loginServer   = loginServer;
		_serverProvider = serverProvider;
	}

	/// <summary>Tries to apply the player's fresh coin grants to their character right away.</summary>
	/// <param name="loginName">The player's login name.</param>
	/// <returns>The outcome of the attempt; guaranteed delivery applies the grant if it is not instant.</returns>
	public async ValueTask<CashShopCoinDeliveryStatus> ApplyNowAsync(string loginName, CancellationToken cancellationToken = default) {
		var snapshot = await _loginServer.GetSnapshotAsync().ConfigureAwait(false);
		// Login names match case-insensitively. The snapshot pairs each logged-in name with the id
		// of the game server that holds it.
		var entry = snapshot.FirstOrDefault(e => string.Equals(e.Key, loginName, StringComparison.OrdinalIgnoreCase));
		// With no match, FirstOrDefault yields the default pair, whose Key is null, so a player
		// who is not logged in counts as offline.
		if (entry.Key is null) {
			return CashShopCoinDeliveryStatus.Offline;
		}

		var gameServer = _serverProvider.Servers
			.OfType<IGameServer>()
			.FirstOrDefault(s => s.Id == entry.Value);
		// The player is logged in at this point, so a missing or unstarted server yields Pending
		// rather than Offline.
		if (gameServer is null || gameServer.ServerState != ServerState.Started) {
			return CashShopCoinDeliveryStatus.Pending;
		}
		if (gameServer is not IGameServerAdministration administration) {
			return CashShopCoinDeliveryStatus.Pending;
		}

		// The operation is addressed by this plug-in type's GUID together with the operation name
		// below.
		var plugInId = typeof(CashShopCoinGrantsAdminOperationPlugIn).GUID;
		// Passes the login name as stored in the snapshot rather than the caller's casing.
		var arguments = new JsonObject {
			["loginName"] = entry.Key
		}.ToJsonString();

		try {
			// Execute takes the preview result, so the preview must run first.
			var preview = await administration
				.PreviewAdminOperationAsync(plugInId, "cash_shop_apply_grants", arguments, cancellationToken)
				.ConfigureAwait(false);
			await administration
				.ExecuteAdminOperationAsync(plugInId, "cash_shop_apply_grants", arguments, preview, cancellationToken)
				.ConfigureAwait(false);
			return CashShopCoinDeliveryStatus.Applied;
		} catch (Exception ex) when (ex is not OperationCanceledException) {
			// Stale token, offline player or operation unavailable: the queued grant remains
			// deliverable by guaranteed delivery and can be retried later.
			return CashShopCoinDeliveryStatus.Pending;
		}
	}
}
