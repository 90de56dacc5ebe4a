using System.Collections.Concurrent;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// The base of the plug-ins which start the mini games of one type on schedule: at each time of the timetable
/// the start is announced, after the pre-start delay the entrances of the active definitions of the type open
/// for their enter duration, then the games are played for their game duration and end.
/// </summary>
/// <typeparam name="TConfiguration">The type of the configuration.</typeparam>
public abstract class MiniGameStartBasePlugIn<TConfiguration> : IPeriodicMiniGameStartPlugIn, IScheduledPlugIn, ISupportCustomConfiguration<TConfiguration>, ISupportDefaultCustomConfiguration
    where TConfiguration : PeriodicTaskConfiguration
{
    /// <summary>
    /// A time of the timetable starts a run if the periodic task sees it within this tolerance.
    /// </summary>
    private static readonly TimeSpan StartTolerance = TimeSpan.FromMinutes(1);

    private readonly ConcurrentDictionary<IGameContext, PeriodicTaskGameServerState> states = new();

    private volatile bool forceStart;

    /// <inheritdoc />
    public TConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public abstract MiniGameType Key { get; }

    /// <summary>
    /// Gets the configuration in effect: the stored one, else the default configuration.
    /// </summary>
    protected TConfiguration EffectiveConfiguration => this.Configuration ?? (TConfiguration)this.CreateDefaultConfig();

    /// <inheritdoc />
    public abstract object CreateDefaultConfig();

    /// <inheritdoc />
    public void ForceStart()
    {
        this.forceStart = true;
    }

    /// <inheritdoc />
    public bool IsEnabledOn(IGameContext gameContext)
        => gameContext is not IGameServerContext serverContext || this.EffectiveConfiguration.IsEnabledOnServer(serverContext.Id);

    /// <inheritdoc />
    public bool IsEventActive(IGameContext gameContext) => gameContext.MiniGames.GetRunningMiniGames(this.Key).Count > 0;

    /// <inheritdoc />
    public async ValueTask DisposeRunningGamesAsync(IGameContext gameContext)
    {
        foreach (var game in gameContext.MiniGames.GetRunningMiniGames(this.Key))
        {
            await game.EndAsync(null, []).ConfigureAwait(false);
        }

        if (this.states.TryGetValue(gameContext, out var state))
        {
            state.State = PeriodicTaskState.NotStarted;
        }
    }

    /// <inheritdoc />
    public ValueTask<TimeSpan?> GetDurationUntilNextStartAsync(IGameContext gameContext, MiniGameDefinition miniGameDefinition)
    {
        var now = DateTime.UtcNow;
        return ValueTask.FromResult(this.GetNextStartUtc(now, gameContext.ServerTimeZone) - now);
    }

    /// <inheritdoc />
    public DateTime? GetNextStartUtc(DateTime utcNow, TimeZoneInfo serverTimeZone)
    {
        return this.EffectiveConfiguration.GetNextStartUtc(utcNow, serverTimeZone);
    }

    /// <inheritdoc />
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var configuration = this.EffectiveConfiguration;
        if (!this.IsEnabledOn(gameContext))
        {
            return;
        }

        var state = this.states.GetOrAdd(gameContext, context => new PeriodicTaskGameServerState(context));
        var now = DateTime.UtcNow;
        switch (state.State)
        {
            case PeriodicTaskState.NotStarted:
                if (this.IsDue(configuration, state, now, gameContext.ServerTimeZone))
                {
                    this.forceStart = false;
                    await this.ShowMessageAsync(gameContext, $"{this.Key} starts in {configuration.PreStartMessageDelay.TotalMinutes:0} minute(s)!").ConfigureAwait(false);
                    state.PreparedAtUtc = now;
                    state.State = PeriodicTaskState.Prepared;
                }

                break;
            case PeriodicTaskState.Prepared:
                if (now - state.PreparedAtUtc >= configuration.PreStartMessageDelay)
                {
                    state.StartedAtUtc = now;
                    state.State = PeriodicTaskState.Started;
                    await this.OpenEntrancesAsync(gameContext).ConfigureAwait(false);
                }

                break;
            case PeriodicTaskState.Started:
                await this.AdvanceGamesAsync(gameContext, now - state.StartedAtUtc).ConfigureAwait(false);
                if (!this.IsEventActive(gameContext) || now - state.StartedAtUtc >= configuration.TaskDuration)
                {
                    await this.DisposeRunningGamesAsync(gameContext).ConfigureAwait(false);
                    state.State = PeriodicTaskState.NotStarted;
                }

                break;
        }
    }


    /// <summary>
    /// Creates the context of a game of this type.
    /// </summary>
    /// <param name="definition">The definition of the game.</param>
    /// <param name="gameContext">The game context.</param>
    /// <param name="map">The map of the game.</param>
    /// <returns>The context.</returns>
    protected virtual MiniGameContext CreateContext(MiniGameDefinition definition, IGameContext gameContext, GameMap map) => new(definition, gameContext, map);

    /// <summary>
    /// Opens a game for each active definition of the type whose entrance lies on a map of this server.
    /// </summary>
    private async ValueTask OpenEntrancesAsync(IGameContext gameContext)
    {
        foreach (var definition in gameContext.Configuration.MiniGameDefinitions.Where(d => d.Type == this.Key && d.IsActive))
        {
            if (definition.Entrance?.Map is { } mapDefinition
                && await gameContext.GetMapAsync((ushort)mapDefinition.Number).ConfigureAwait(false) is { } map)
            {
                await this.CreateContext(definition, gameContext, map).OpenEntranceAsync().ConfigureAwait(false);
            }
        }

        if (this.IsEventActive(gameContext))
        {
            await this.ShowMessageAsync(gameContext, $"{this.Key} is open!").ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Starts the open games once their enter duration is over, and ends the games whose game duration is over,
    /// the players still inside being its finishers.
    /// </summary>
    private async ValueTask AdvanceGamesAsync(IGameContext gameContext, TimeSpan sinceOpening)
    {
        foreach (var game in gameContext.MiniGames.GetRunningMiniGames(this.Key))
        {
            if (game.State == MiniGameState.Open && sinceOpening >= game.Definition.EnterDuration)
            {
                await game.StartAsync().ConfigureAwait(false);
            }
            else if (game.State == MiniGameState.Playing && sinceOpening >= game.Definition.EnterDuration + game.Definition.GameDuration)
            {
                await game.EndAsync(null, game.Players).ConfigureAwait(false);
            }
        }
    }

    private bool IsDue(TConfiguration configuration, PeriodicTaskGameServerState state, DateTime now, TimeZoneInfo timeZone)
    {
        return this.forceStart || configuration.IsScheduledStartDue(state, now, timeZone, StartTolerance);
    }

    private async ValueTask ShowMessageAsync(IGameContext gameContext, string message)
    {
        foreach (var player in await gameContext.GetPlayersAsync().ConfigureAwait(false))
        {
            await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(message, MessageType.GoldenCenter)).ConfigureAwait(false);
        }
    }
}
