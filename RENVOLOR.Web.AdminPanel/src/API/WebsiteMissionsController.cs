using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Initialization;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// The bounty hunter's board published for the website, strictly read-only: the configured missions, serialised with the plug-in's own
/// writer. The names of the bounty items come from the authoritative item catalogue. A missing or disabled configuration is a board with
/// no missions.
/// </summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/missions")]
public sealed class WebsiteMissionsController(IPersistenceContextProvider persistence, IDataSource<GameConfiguration> gameConfigurationSource,
	ILogger<WebsiteMissionsController> logger) : ControllerBase
{
	[HttpGet]
	public async Task<IActionResult> GetAsync()
	{
		Response.Headers.CacheControl = "no-store";

		CancellationToken cancellationToken = HttpContext.RequestAborted;
		MissionsConfiguration? configuration = await PlugInSettings.ReadActiveAsync(persistence, typeof(MissionsPlugIn),
			static () => new MissionsConfiguration(), cancellationToken).ConfigureAwait(false);

		if (configuration is null)
		{
			return Content("{\"missions\":[]}", "application/json");
		}

		// The names of the bounty items: read the item catalogue once, indexed by its (group, number), every time the board is served.
		Func<short, short, string?>? itemName = null;

		try
		{
			GameConfiguration owner = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
			Dictionary<ValueTuple<byte, short>, string> names = owner.Items
				.GroupBy(static item => ((byte)item.Group, item.Number))
				.ToDictionary(static group => group.Key, static group => group.First().Name.ValueInNeutralLanguage);

			itemName = (group, number) => names.TryGetValue(((byte)group, number), out string? name) ? name : null;
		}
		catch (Exception exception)
		{
			logger.LogDebug(exception, "The item names for the website's missions weren't read.");
		}

		return Content(MissionBoardWriter.WritePublic(configuration, DateTime.UtcNow, itemName), "application/json");
	}
}
