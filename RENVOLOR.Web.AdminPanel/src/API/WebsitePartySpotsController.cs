using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RENVOLOR.GameLogic.PlugIns.PartyOptions;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// The party's meeting spots published for the website, strictly read-only. The panel never ran the party-options rules themselves: the game
/// server owns the party options file, so this serves what it last saved and serialises the public slice with his writer. A missing or disabled
/// configuration is an "enabled": false placeholder.
/// </summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/party-spots")]
public sealed class WebsitePartySpotsController(IPersistenceContextProvider persistence) : ControllerBase
{
	[HttpGet]
	public async Task<IActionResult> GetAsync()
	{
		Response.Headers.CacheControl = "no-store";

		CancellationToken cancellationToken = HttpContext.RequestAborted;

		PartyOptionsConfiguration? configuration = await PlugInSettings.ReadActiveAsync(persistence, typeof(PartyOptionsPlugIn),
			static () => new PartyOptionsConfiguration(), cancellationToken).ConfigureAwait(false);

		if (configuration is null)
		{
			return Content("{\"v\":1,\"enabled\":false}", "application/json");
		}

		PartyOptionsStore store = PartyOptionsStore.Open(configuration.FileName);

		return Content(PartyOptionsStateWriter.WritePublic(configuration, store), "application/json");
	}
}
