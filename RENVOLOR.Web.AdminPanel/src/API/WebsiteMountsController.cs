using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.GameLogic.PlugIns.MountChain;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Auth;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// The mount-chain's tier catalogue (and, per account, the reached shard thresholds) published for the website, strictly read-only. The panel
/// never ran the mount-chain rules itself: the game server runs the synthesis and owns the mount file, so this builds a calculator over what
/// the server last saved and serialises his writer. An "enabled": false placeholder means there is no catalogue worth showing.
/// </summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/mounts")]
public sealed class WebsiteMountsController(IPersistenceContextProvider persistence, IAuthorizationService authorization) : ControllerBase
{
	[HttpGet]
	public async Task<IActionResult> GetAsync([FromQuery] string? login = null)
	{
		Response.Headers.CacheControl = "no-store";

		CancellationToken cancellationToken = HttpContext.RequestAborted;

		if (MountChainPlugIn.IsArenaProgram)
		{
			// The mount-chain is lobby-only: under the battle-arena it has neither a file nor a catalogue to publish.
			return Content("{\"v\":1,\"enabled\":false}", "application/json");
		}

		MountChainConfiguration? configuration = await PlugInSettings.ReadActiveAsync(persistence, typeof(MountChainPlugIn),
			static () => new MountChainConfiguration(), cancellationToken).ConfigureAwait(false);

		if (configuration is null)
		{
			return Content("{\"v\":1,\"enabled\":false}", "application/json");
		}

		MountChainStore store = MountChainStore.Open(configuration.FileName);
		MountChainEngine engine = new(configuration, store, true);

		// Per-account progress (the shard thresholds reached) when a ?login= account is given and known (the account may be unknown
		// to the store, so Read is guarded), and only to a caller the website's account endpoints let in (an operator's cookie or
		// an API key); anyone else gets the public catalogue.
		if (!string.IsNullOrWhiteSpace(login)
			&& (await authorization.AuthorizeAsync(User, AdminPolicies.AuthenticatedOperator).ConfigureAwait(false)).Succeeded)
		{
			string trimmed = login.Trim();
			var progress = store.Read(d => d.Accounts.TryGetValue(trimmed, out var acc)
				? new { acc.Shards, acc.ActiveTierId, Unlocked = acc.Unlocked.Keys.ToList() }
				: null);
			if (progress is not null)
			{
				string json = JsonSerializer.Serialize(new
				{
					v = 1,
					enabled = true,
					shards = progress.Shards,
					activeTierId = progress.ActiveTierId,
					unlocked = progress.Unlocked,
					catalogue = JsonSerializer.Deserialize<JsonElement>(MountChainStateWriter.WritePublic(engine))
				});
				return Content(json, "application/json");
			}
		}

		return Content(MountChainStateWriter.WritePublic(engine), "application/json");
	}
}
