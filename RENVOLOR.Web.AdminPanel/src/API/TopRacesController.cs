using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.TopRaces;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Operations on the Top Races, loaded by the admin panel's Top Races page. Integration secrets stay in the plug-in configuration.</summary>
[Authorize, ApiController, Route("api/gameservers/{id:int}/top-races")]
public sealed class TopRacesController(TopRacesService topRaces, IPersistenceContextProvider persistence) : ControllerBase
{
    /// <summary>The race roll — the status page of the race tool — and the communication log; running only.</summary>
    [HttpGet("state")]
    public async Task<IActionResult> GetStateAsync(int id, CancellationToken cancellationToken)
    {
        // State comes only from a running gameserver.
        var (roll, log) = await topRaces.GetStateAsync(id, cancellationToken);

        return Content(TopRaceStateWriter.Write(roll, log, DateTime.UtcNow), "application/json");
    }

    /// <summary>
    /// The Top Races configuration — the one from the server's configuration file that this gameserver runs with,
    /// including the automation schedule saved from this page, or the defaults when that file doesn't exist yet.
    /// </summary>
    [HttpGet("configuration")]
    public async Task<TopRacesConfigurationModel> GetConfigurationAsync(int id, CancellationToken cancellationToken)
    {
        // Only the configuration is used; the second tuple element is ignored.
        var (configuration, _) = await topRaces.GetConfigurationAsync(id, cancellationToken);

        return TopRacesConfigurationModel.From(configuration);
    }

    /// <summary>
    /// Upserts the Top Races configuration from the admin panel - the file's path plus the billing and the integration - into the server's configuration file and persists it.
    /// Running gameservers keep the configuration they loaded at start. A former Legacy PlugIn choice is carried into the automation schedule.
    /// </summary>
    [HttpPut("configuration")]
    public async Task<ActionResult<RouteOperationResult>> UpsertConfigurationAsync(int id, TopRacesConfigurationModel model, CancellationToken cancellationToken)
    {
        // Race times are normalized before validation and saving, so the stored list is always in
        // normalized form.
        model.Automation.RaceTimes = PeriodicTaskRule.Normalize(model.Automation.RaceTimes);

        // A bad roll time is rejected with 400 before anything is saved.
        if (!GameClock.IsValidTime(GameClock.Parse(model.Automation.RollTime)))
        {
            return BadRequest(new { message = "The roll time must be a time of day (HH:mm)." });
        }

        var outcome = await topRaces.UpsertConfigurationAsync(id, model.ToConfiguration(), cancellationToken);

        // An unknown gameserver id gives 404.
        if (outcome.NotFound)
        {
            return NotFound();
        }

        // A null result becomes the default value of its type.
        return RouteOperationResult.From(outcome.Result ?? default);
    }
}
