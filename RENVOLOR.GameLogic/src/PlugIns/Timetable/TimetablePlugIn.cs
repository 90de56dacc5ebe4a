/*
 * Builds a timetable for the game context and pushes it to players as JSON. BuildSnapshot gathers
 * sources from the collector and find-the-GM winners from the state file named in the
 * configuration, then hands both to TimetableEngine with the server's time zone. SendStateAsync
 * serializes that snapshot and passes it to the client view. PlayerStateChangedAsync sends it
 * unasked when a character enters the world.
 */
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.PlugIns;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace RENVOLOR.GameLogic.PlugIns.Timetable;

// Off by default like every content PlugIn; no commands, no chat work — it
// only reads the catalogues other PlugIns already publish.
[PlugIn]
[Display(
    Name = "RENVOLOR Event & Boss Timetable",
    Description = "Publishes events, invasions (golden, white wizard, rabbits, snowmen, find the GM) and boss schedules with maps and drops (OFF by default)."
)]
[Guid("B62D3841-904F-4E2A-B7C5-13D904A8E612")]
#pragma warning disable CS0618
public sealed class TimetablePlugIn
    : IPlayerStateChangedPlugIn, ISupportCustomConfiguration<TimetableConfiguration>,
      ISupportDefaultCustomConfiguration, IDisabledByDefault
#pragma warning restore CS0618
{
    /// <summary>
    /// Set from outside. BuildSnapshot fills in defaults if it is still null.
    /// </summary>
    public TimetableConfiguration? Configuration { get; set; }

    /// <summary>
    /// Looks among active player-state plugins, so this returns null while the plugin is
    /// deactivated.
    /// </summary>
    public static TimetablePlugIn? Get(IGameContext gameContext)
    {
        return gameContext.PlugInManager
            .GetActivePlugInsOf<IPlayerStateChangedPlugIn>()
            .OfType<TimetablePlugIn>()
            .FirstOrDefault();
    }

    public object CreateDefaultConfig() => new TimetableConfiguration();

    public TimetableSnapshot BuildSnapshot(IGameContext gameContext, DateTime? utcNow = null)
    {
        DateTime now = utcNow ?? DateTime.UtcNow;
        // Saves the default back onto the property, so later calls reuse the same instance.
        TimetableConfiguration configuration = Configuration ??= new();
        // The server zone is passed as the effective zone, so the configured TimeZoneId plays no
        // part in scheduling or in the reported zone id here.
        TimeZoneInfo timeZone = gameContext.ServerTimeZone;

        List<TimetableSourceItem> sources = TimetableSourceCollector.CollectFromContext(
            gameContext,
            configuration,
            now);

        // Winners are read from the state file on every build, with no caching in this class.
        IReadOnlyList<FindGmWinnerEntry> winners = TimetableStore
            .Open(configuration.FileName)
            .ReadFindGmWinners();

        return TimetableEngine.BuildSnapshot(
            configuration,
            enabled: true,
            now,
            sources,
            winners,
            timeZone);
    }

    /// <summary>
    /// Builds a fresh snapshot for each call. The flag tells the view whether the player asked for
    /// it.
    /// </summary>
    public async ValueTask SendStateAsync(Player player, bool requested)
    {
        TimetableSnapshot snapshot = BuildSnapshot(player.GameContext);
        string json = TimetableStateWriter.Write(snapshot);
        await player.InvokeViewPlugInAsync<IRenvolorTimetableViewPlugIn>(
            p => p.ShowTimetableAsync(json, requested)).ConfigureAwait(false);
    }

    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Only entering the world with a selected character triggers a push, and it is marked as
        // not requested.
        if (currentState == PlayerState.EnteredWorld && player.SelectedCharacter is not null)
        {
            await SendStateAsync(player, false).ConfigureAwait(false);
        }
    }
}
