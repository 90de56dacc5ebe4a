/*
 * Publishes the game name and its community links as public JSON, read from the custom
 * configuration of the active game name plug-in. Results are held for ten seconds in a static
 * cache shared by all requests. When an entry expires, ReadAsync refreshes it by parsing the
 * configuration and keeping only trimmed text and https links. A missing, inactive or malformed
 * configuration falls back to the default info.
 */
using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

[Route("api/")]
[AllowAnonymous]
public class GameNameController : Controller
{
    #region Read-only Field(s)

    private readonly Persistence.IPersistenceContextProvider _contextProvider;

    #endregion


    #region Constructor(s)

    /// <summary>
    /// Initializes a new instance of the <see cref="GameNameController"/> class.
    /// </summary>
    /// <param name="contextProvider">The persistence context provider.</param>
    public GameNameController(Persistence.IPersistenceContextProvider contextProvider)
    {
        _contextProvider = contextProvider;
    }

    #endregion


    #region Static Read-only Field(s)

    private static readonly TimeSpan CacheTime = TimeSpan.FromSeconds(10);

    private static readonly Guid PlugInTypeId = typeof(GameNamePlugIn).GUID;   

    private sealed record GameInfo(string Name, string Zalo, string Discord, string Facebook)
    {
        public static GameInfo Default { get; } =
            new GameInfo("ObroRio Mu Online", string.Empty, string.Empty, string.Empty);
    }

    #endregion


    #region Static Field(s)

    /// <summary>
    /// Starts expired at DateTime.MinValue, so the first request always reads the configuration.
    /// </summary>
    private static Tuple<GameInfo, DateTime> _cached =
        Tuple.Create(GameInfo.Default, DateTime.MinValue);

    #endregion


    #region Method(s)

    [HttpGet]
    [Route("game-name")]
    public async Task<IActionResult> GetGameNameAsync()
    {
        // A read at time T stores T plus ten seconds as the expiry, so requests within that window
        // reuse the cached info.
        if (DateTime.UtcNow >= _cached.Item2)
        {
            GameInfo? info = await ReadAsync().ConfigureAwait(false);

            _cached = new Tuple<GameInfo, DateTime>(info, DateTime.UtcNow + CacheTime);
        }

        // Asks clients to revalidate, so freshness is governed by the server-side cache.
        Response.Headers.CacheControl = "no-cache";

        (string name, string zalo, string discord, string facebook) = _cached.Item1;

        return Json(new
        {
            game_name = name,
            game_link = new { zalo, discord, facebook }
        });
    }

    private async Task<GameInfo> ReadAsync()
    {
        try
        {
            using Persistence.IContext context =
                _contextProvider
                    .CreateNewTypedContext(
                        typeof(PlugInConfiguration));

            IEnumerable<PlugInConfiguration> plugIns =
                await context.GetAsync<PlugInConfiguration>(HttpContext.RequestAborted)
                    .ConfigureAwait(false);

            PlugInConfiguration? plugIn =
                plugIns.FirstOrDefault(c => c.TypeId == PlugInTypeId);

            // An absent or inactive plug-in, or a blank configuration, yields the default info.
            if (plugIn is null ||
                plugIn.IsActive == false ||
                String.IsNullOrWhiteSpace(plugIn.CustomConfiguration))
                return GameInfo.Default;

            using JsonDocument document =
                JsonDocument.Parse(plugIn.CustomConfiguration);

            JsonElement root = document.RootElement;

            string name = Text(root, "Name");
            string zalo = SafeLink(Text(root, "ZaloLink"));
            string discord = SafeLink(Text(root, "DiscordLink"));
            string facebook = SafeLink(Text(root, "FacebookLink"));

            // A blank name falls back to the default name, while empty links are passed through as
            // they are.
            return new GameInfo(
                String.IsNullOrWhiteSpace(name)
                    ? GameInfo.Default.Name
                    : name,
                zalo,
                discord,
                facebook);
        }
        catch (Exception exc) when (exc is JsonException or InvalidOperationException)
        {
            return GameInfo.Default;
        }
    }

    /// <summary>
    /// Returns the trimmed string value, or empty when the property is missing or is not a JSON
    /// string.
    /// </summary>
    private static string Text(JsonElement root, string property)
    {
        return root.TryGetProperty(property, out JsonElement value) &&
               value.ValueKind == JsonValueKind.String
            ? value.GetString()!.Trim()
            : String.Empty;
    }

    /// <summary>
    /// Keeps only absolute https links, in their normalized AbsoluteUri form; relative, http or
    /// unparseable input becomes empty.
    /// </summary>
    private static string SafeLink(string link)
    {
        return Uri.TryCreate(link, UriKind.Absolute, out Uri? uri) && uri.Scheme == Uri.UriSchemeHttps
            ? uri.AbsoluteUri
            : String.Empty;
    }

    #endregion
}
