using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.MiniGames.EventDirector;
using RENVOLOR.GameLogic.MiniGames.EventDirector.Runtime;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.World;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic.MiniGames.Kanturu;

/// <summary>
/// The context of a running Kanturu game. Once it starts, it plays its phases one after the other: a phase spawns the
/// wave of its number (the spawn areas of the game's map with the <see cref="SpawnTrigger.Event"/> trigger and that
/// wave number), a transition phase moves the players (<see cref="TransitionBlockAdapter"/>) once its wave is killed, a
/// Nightmare phase (<see cref="KanturuBattleController"/>) is won when the Nightmare, the first monster of its wave,
/// is killed. A phase whose time limit (<see cref="ActiveWaveSequence"/>, shared within its wave group) passes first is
/// lost, and the game ends with it.
/// </summary>
public class KanturuContext : MiniGameContext
{
    private static readonly TimeSpan CheckInterval = TimeSpan.FromMilliseconds(100);

    private readonly IReadOnlyList<KanturuPhaseDefinition> phases;
    private readonly CancellationTokenSource ending = new();
    private readonly ActiveWaveSequence waves = new();
    private readonly TransitionBlockAdapter transition;
    private readonly KanturuBattleController battle;
    private readonly ILogger logger;
    private byte phaseNumber;
    private IReadOnlyList<Monster> phaseMonsters = [];

    /// <summary>
    /// Initializes a new instance of the <see cref="KanturuContext"/> class.
    /// </summary>
    /// <param name="definition">The definition of the mini game.</param>
    /// <param name="gameContext">The game context.</param>
    /// <param name="map">The map on which the game is played.</param>
    /// <param name="phases">The phases of the game, in the order in which they are played.</param>
    public KanturuContext(MiniGameDefinition definition, IGameContext gameContext, GameMap map, IEnumerable<KanturuPhaseDefinition> phases)
        : base(definition, gameContext, map)
    {
        this.phases = phases.ToList();
        this.logger = gameContext.LoggerFactory.CreateLogger<KanturuContext>();
        this.transition = new TransitionBlockAdapter(this.ShowStateAsync, this.ForAllPlayersAsync, () => { });
        this.battle = new KanturuBattleController(
            (phase, _) => this.ShowStateAsync(phase.State, phase.DetailState).AsTask(),
            this.ShowStateAsync,
            this.ShowGoldenAsync,
            this.ShowMonsterCountAsync,
            this.WaitForNightmareAsync,
            (_, _) => Task.CompletedTask,
            async (_, _) => (await this.SpawnPhaseWaveAsync().ConfigureAwait(false)).FirstOrDefault(),
            this.ForAllPlayersAsync,
            async (wave, _) => await this.SpawnWaveAsync(wave).ConfigureAwait(false),
            this.logger);
    }

    /// <inheritdoc />
    /// <remarks>The phase which is played stops.</remarks>
    public override async ValueTask EndAsync(Player? winner, IReadOnlyCollection<Player> finishers)
    {
        await this.ending.CancelAsync().ConfigureAwait(false);
        await base.EndAsync(winner, finishers).ConfigureAwait(false);
    }

    /// <inheritdoc />
    /// <remarks>The phases are played instead of the spawn waves' times.</remarks>
    protected override async Task PlayAsync()
    {
        var won = true;
        try
        {
            for (var i = 0; i < this.phases.Count && won; i++)
            {
                won = await this.PlayPhaseAsync((byte)(i + 1), this.phases[i]).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException) when (this.ending.IsCancellationRequested)
        {
            return;
        }
        catch (Exception ex)
        {
            this.logger.LogError(ex, "Kanturu: phase {Phase} failed.", this.phaseNumber);
            won = false;
        }

        await this.ShowGoldenAsync(won ? nameof(PlayerMessage.KanturuVictory) : nameof(PlayerMessage.KanturuDefeat)).ConfigureAwait(false);
        await this.EndAsync(null, won ? this.Players : []).ConfigureAwait(false);
    }

    private async Task<bool> PlayPhaseAsync(byte number, KanturuPhaseDefinition phase)
    {
        this.phaseNumber = number;
        using var timeLimit = CancellationTokenSource.CreateLinkedTokenSource(this.ending.Token);
        if (this.waves.Resolve(phase) is { } remaining)
        {
            timeLimit.CancelAfter(remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero);
        }

        bool won;
        try
        {
            won = phase.Kind == KanturuPhaseKind.Nightmare
                ? await this.battle.RunAsync(phase, timeLimit.Token).ConfigureAwait(false)
                : await this.WaitUntilKilledAsync(await this.SpawnPhaseWaveAsync().ConfigureAwait(false), timeLimit.Token).ConfigureAwait(false)
                  && await this.transition.RunAsync(phase, timeLimit.Token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) when (!this.ending.IsCancellationRequested)
        {
            won = false;
        }

        await this.ForAllPlayersAsync(player => player.ShowBlueMessageAsync($"Kanturu phase {number} ({phase.Kind}): {(won ? "won" : "lost")}").AsTask()).ConfigureAwait(false);
        return won;
    }

    private async Task<IReadOnlyList<Monster>> SpawnPhaseWaveAsync()
        => this.phaseMonsters = await this.SpawnWaveAsync(this.phaseNumber).ConfigureAwait(false);

    private async Task<bool> WaitForNightmareAsync(KanturuPhaseDefinition phase, CancellationToken cancellationToken)
        => await this.WaitUntilKilledAsync(this.phaseMonsters.Take(1).ToList(), cancellationToken).ConfigureAwait(false);

    private async Task<bool> WaitUntilKilledAsync(IReadOnlyList<Monster> targets, CancellationToken cancellationToken)
    {
        while (targets.Any(monster => monster.IsAlive))
        {
            await Task.Delay(CheckInterval, cancellationToken).ConfigureAwait(false);
        }

        return true;
    }

    private async ValueTask ShowStateAsync(KanturuState state, byte detailState)
        => await this.ForAllPlayersAsync(player => player.InvokeViewPlugInAsync<IKanturuStateViewPlugIn>(p => p.ShowStateAsync(state, detailState)).AsTask()).ConfigureAwait(false);

    private async ValueTask ShowGoldenAsync(string messageKey)
    {
        if (messageKey.Length > 0)
        {
            await this.ForAllPlayersAsync(player => player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(player.GetLocalizedMessage(messageKey), MessageType.GoldenCenter)).AsTask()).ConfigureAwait(false);
        }
    }

    private async ValueTask ShowMonsterCountAsync()
    {
        var count = this.Monsters.Count(monster => monster.IsAlive);
        await this.ForAllPlayersAsync(player => player.ShowBlueMessageAsync($"Kanturu monsters left: {count}").AsTask()).ConfigureAwait(false);
    }
}
