using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RENVOLOR.GameLogic.PlugIns.Marriage;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// The weddings published for the website, strictly read-only. The panel never ran the marriage rules itself: the game server keeps
/// hosting every wedding and owns the marriage file, so this builds a calculator over the stored weddings and serialises the public
/// slice with his writer. A disabled configuration is as empty a board as no credited marriages.
/// </summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/marriage")]
public sealed class WebsiteMarriageController(IPersistenceContextProvider persistence) : ControllerBase
{
	[HttpGet]
	public async Task<IActionResult> GetAsync()
	{
		Response.Headers.CacheControl = "no-store";

		(bool Present, bool Enabled, MarriageConfiguration? Configuration) = await PlugInSettings
			.ReadStoredAsync<MarriageConfiguration>(persistence, typeof(MarriagePlugIn), HttpContext.RequestAborted)
			.ConfigureAwait(false);

		bool configured = Enabled;
		MarriageConfiguration configuration = Configuration ?? new MarriageConfiguration();

		MarriageEngine engine = new(configuration, MarriageStore.Open(configuration.FileName), configured);

		return Content(MarriageStateWriter.WritePublic(engine, DateTime.UtcNow), "application/json");
	}
}
