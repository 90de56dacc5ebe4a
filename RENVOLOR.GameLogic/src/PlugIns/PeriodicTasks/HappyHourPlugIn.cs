using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.AttributeSystem;
using RENVOLOR.GameLogic.Properties;

namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// The happy hour: at the times of its timetable it runs for its duration, is announced to the players, and its
/// multiplier element holds the bonus factor while it runs, else 1.
/// </summary>
[PlugIn]
[Display(Name = "Happy Hour", Description = "Runs the happy hour at the configured times, with its item drop bonus.")]
[Guid("A83D5F21-6C47-4E19-B0D2-7F94E1C6A358")]
public class HappyHourPlugIn : IPeriodicTaskPlugIn, ISupportCustomConfiguration<HappyHourConfiguration>, ISupportDefaultCustomConfiguration
{
    private readonly ConcurrentDictionary<IGameContext, (SimpleElement Element, DateTime? StartedAtUtc)> states = new();

    private bool forceStart;

    /// <inheritdoc />
    public HappyHourConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public object CreateDefaultConfig() => HappyHourConfiguration.Default;

    /// <summary>
    /// Gets the element of the multiplier of the happy hour of the game: the bonus factor while it runs, else 1.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <returns>The element.</returns>
    public IElement GetMultiplierElement(IGameContext gameContext) => this.states.GetOrAdd(gameContext, _ => (new SimpleElement(1), null)).Element;

    /// <summary>
    /// Gets the multiplier of the happy hour of the game: the bonus factor of the active happy hour plug-in while
    /// it runs, else 1.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <returns>The multiplier.</returns>
    public static double GetMultiplier(IGameContext gameContext) =>
        gameContext.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>().OfType<HappyHourPlugIn>().FirstOrDefault()?.GetMultiplierElement(gameContext).Value ?? 1;

    /// <inheritdoc />
    public void ForceStart() => this.forceStart = true;

    /// <inheritdoc />
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var configuration = this.Configuration ?? HappyHourConfiguration.Default;
        if (gameContext is IGameServerContext serverContext && !configuration.IsEnabledOnServer(serverContext.Id))
        {
            return;
        }

        var now = DateTime.UtcNow;
        var element = (SimpleElement)this.GetMultiplierElement(gameContext);
        var startedAt = this.states[gameContext].StartedAtUtc;
        if (startedAt is { } start && now - start >= configuration.TaskDuration)
        {
            startedAt = null;
        }

        var starts = startedAt is null && (this.forceStart || IsScheduledNow(configuration, now, gameContext.ServerTimeZone));
        if (starts)
        {
            this.forceStart = false;
            startedAt = now;
        }

        this.states[gameContext] = (element, startedAt);
        element.Value = startedAt is null ? 1 : 1 + (configuration.ItemDropBonusPercent / 100f);
        if (starts)
        {
            await gameContext.ForEachPlayerAsync(player => player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.HappyHourEventHasBeenStarted)).AsTask()).ConfigureAwait(false);
        }
    }

    private static bool IsScheduledNow(HappyHourConfiguration configuration, DateTime utcNow, TimeZoneInfo timeZone)
    {
        var localNow = TimeZoneInfo.ConvertTimeFromUtc(utcNow, timeZone);
        return configuration.Timetable.Any(time =>
        {
            var start = localNow.Date + time.ToTimeSpan();
            if (start > localNow)
            {
                start = start.AddDays(-1);
            }

            return localNow - start < configuration.TaskDuration;
        });
    }
}
