/*
 * Serves two anonymous JSON endpoints for the build calculator. Both load the game configuration
 * owned by the empty GUID and hand it to BuildCalculatorService. GET returns the service's
 * metadata, and POST returns the result of computing the posted input. Both endpoints serialize
 * their responses by hand with shared camelCase options.
 */
using RENVOLOR.Persistence;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.BuildCalculator;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Public projection of the static build calculator contract.</summary>
[ApiController]
[Route("api/website/build-calculator")]
[AllowAnonymous]
public sealed class WebsiteBuildCalculatorController : ControllerBase
{
    /// <summary>
    /// A single static instance shared by both endpoints, so every response uses camelCase property
    /// names.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };
    private readonly IDataSource<GameConfiguration> gameConfigurationSource;

    /// <summary>Initializes a new instance of the <see cref="WebsiteBuildCalculatorController" /> class.</summary>
    public WebsiteBuildCalculatorController(IDataSource<GameConfiguration> gameConfigurationSource) => this.gameConfigurationSource = gameConfigurationSource;

    /// <summary>Gets class and graph metadata.</summary>
    [HttpGet]
    public async Task<IActionResult> GetMetadataAsync()
    {
        var cancellationToken = HttpContext.RequestAborted;
        // The configuration is looked up by Guid.Empty as its owner id, and the load is cancelled
        // if the client aborts the request.
        var configuration = await this.gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        // Serializing as object makes System.Text.Json write the runtime type's properties instead
        // of only those of the declared type.
        return Content(JsonSerializer.Serialize<object>(BuildCalculatorService.GetMetadata(configuration), JsonOptions), "application/json");
    }

    /// <summary>Runs one deterministic local growth calculation.</summary>
    [HttpPost]
    [RequestSizeLimit(16 * 1024)]
    public async Task<IActionResult> CalculateAsync([FromBody] BuildCalculatorInput input)
    {
        // A missing or unparsable body is rejected before any configuration is loaded.
        if (input is null) return BadRequest(new { error = "invalid_request" });
        var cancellationToken = HttpContext.RequestAborted;
        var configuration = await this.gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        var result = BuildCalculatorService.Compute(configuration, input);
        // Compute signals a class it cannot resolve by returning null, which this reports as a 400
        // error.
        if (result is null) return BadRequest(new { error = "unknown_class" });
        return Content(JsonSerializer.Serialize(result, JsonOptions), "application/json");
    }
}
