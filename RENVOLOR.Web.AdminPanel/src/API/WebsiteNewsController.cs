using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RENVOLOR.GameLogic.PlugIns.News;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// The game's news feed, published for the outside WebSite - strictly read-only and anonymous. The panel never writes the news
/// file itself: the game server owns it, so this serves what the server last saved in the feed's own written shape. When the plug-in
/// is switched off, or the website gets nothing (the "Post on the website" switch off) and the account panel nothing either (its
/// "Show on the account panel" switch off), it serves the empty placeholder.
/// </summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/news")]
public sealed class WebsiteNewsController(IPersistenceContextProvider persistence) : ControllerBase
{
	[HttpGet]
	public async Task<IActionResult> GetAsync()
	{
		if (HttpContext is not null)
		{
			Response.Headers.CacheControl = "no-store";
		}

		CancellationToken cancellationToken = HttpContext?.RequestAborted ?? CancellationToken.None;

		NewsConfiguration? configuration = await PlugInSettings.ReadActiveAsync(persistence, typeof(NewsPlugIn),
			static () => new NewsConfiguration(), cancellationToken).ConfigureAwait(false);

		if (configuration is null || (!configuration.AllowWebsite && !configuration.ShowLoginPanel))
		{
			return Content("{\"v\":1,\"enabled\":false,\"allowWebsite\":false,\"showLoginPanel\":false,\"posts\":[]}", "application/json");
		}

		NewsStore store = NewsStore.Open(configuration.FileName);

		return Content(NewsStateWriter.WritePublic(configuration, store, DateTime.UtcNow), "application/json");
	}
}
