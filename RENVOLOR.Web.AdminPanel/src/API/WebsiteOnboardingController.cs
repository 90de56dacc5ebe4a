using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.PlugIns.Onboarding;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Initialization;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// The beginner ladder published for the website, strictly read-only: the configured ladder, serialised with the plug-in's own writer.
/// The item and class names come from the authoritative configuration. A missing or disabled configuration is an "enabled": false placeholder.
/// </summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/onboarding")]
public sealed class WebsiteOnboardingController(IPersistenceContextProvider persistence,
	IDataSource<GameConfiguration> gameConfigurationSource, ILogger<WebsiteOnboardingController> logger) : ControllerBase
{
	[HttpGet]
	public async Task<IActionResult> GetAsync()
	{
		Response.Headers.CacheControl = "no-store";

		CancellationToken cancellationToken = HttpContext.RequestAborted;
		OnboardingConfiguration? configuration = await PlugInSettings.ReadActiveAsync(persistence, typeof(OnboardingPlugIn),
			static () => new OnboardingConfiguration(), cancellationToken).ConfigureAwait(false);

		if (configuration is null)
		{
			return Content("{\"v\":1,\"enabled\":false}", "application/json");
		}

		// The names the ladder shows by: read the authoritative configuration once, indexed by item (group, number) and by class number, every
		// time the board is served - a failure falls back to the numbers only.
		Func<short, short, string?>? itemName = null;
		List<(int Number, string Name)> classes = [];

		try
		{
			GameConfiguration owner = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
			Dictionary<ValueTuple<byte, short>, string> names = owner.Items
				.GroupBy(static item => ((byte)item.Group, item.Number))
				.ToDictionary(static group => group.Key, static group => group.First().Name.ValueInNeutralLanguage);

			itemName = (group, number) => names.TryGetValue(((byte)group, number), out string? name) ? name : null;
			classes.AddRange(owner.CharacterClasses.Select(static c => ((int)c.Number, c.Name.ValueInNeutralLanguage ?? string.Empty)));
		}
		catch (Exception exception)
		{
			logger.LogDebug(exception, "The item and class names for the website's onboarding weren't read.");
		}

		return Content(OnboardingStateWriter.WritePublic(configuration, itemName, classes), "application/json");
	}
}
