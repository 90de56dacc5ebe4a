using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic;

/// <summary>
/// A duel of two players in a <see cref="DuelArea"/>, with its score and spectators.
/// </summary>
public class DuelRoom
{
    private readonly List<Player> spectators = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="DuelRoom"/> class.
    /// </summary>
    /// <param name="area">The area of the duel.</param>
    /// <param name="requester">The player who requested the duel.</param>
    /// <param name="requested">The requested player.</param>
    /// <param name="maximumScore">The score which wins the duel.</param>
    /// <param name="maximumSpectators">The maximum number of spectators.</param>
    public DuelRoom(DuelArea area, Player requester, Player requested, int maximumScore, int maximumSpectators)
    {
        this.Area = area;
        this.Requester = requester;
        this.Requested = requested;
        this.MaximumScore = maximumScore;
        this.MaximumSpectators = maximumSpectators;
    }

    /// <summary>
    /// Gets the area of the duel.
    /// </summary>
    public DuelArea Area { get; }

    /// <summary>
    /// Gets the player who requested the duel.
    /// </summary>
    public Player Requester { get; }

    /// <summary>
    /// Gets the requested player.
    /// </summary>
    public Player Requested { get; }

    /// <summary>
    /// Gets or sets the state.
    /// </summary>
    public DuelState State { get; set; } = DuelState.DuelRequested;

    /// <summary>
    /// Gets or sets the score which wins the duel.
    /// </summary>
    public int MaximumScore { get; set; }

    /// <summary>
    /// Gets the maximum number of spectators.
    /// </summary>
    public int MaximumSpectators { get; }

    /// <summary>
    /// Gets the score of the requester.
    /// </summary>
    public int ScoreRequester { get; private set; }

    /// <summary>
    /// Gets the score of the requested player.
    /// </summary>
    public int ScoreRequested { get; private set; }

    /// <summary>
    /// Gets or sets the callback which is called with the winner and the loser when the duel is won.
    /// </summary>
    public Func<Player, Player, ValueTask>? Finished { get; set; }

    /// <summary>
    /// Gets the exit of the duel configuration, through which the players leave a finished or stopped duel and a
    /// spectator the room.
    /// </summary>
    public ExitGate? Exit => this.Requester.GameContext.Configuration.DuelConfiguration?.Exit;

    /// <summary>
    /// Gets the spectators.
    /// </summary>
    public IReadOnlyList<Player> Spectators
    {
        get
        {
            lock (this.spectators)
            {
                return this.spectators.ToList();
            }
        }
    }

    /// <summary>
    /// Determines whether the player is one of the two duelists.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns><c>true</c> if the player is a duelist.</returns>
    public bool IsDuelist(Player player) => player == this.Requester || player == this.Requested;

    /// <summary>
    /// Gets the gate at which the player spawns: the <see cref="Exit"/> once the duel is finishing or completed, else
    /// the own gate of a duelist in the area, the spectators' gate otherwise.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The gate, or <c>null</c> if none is named.</returns>
    public ExitGate? GetSpawnGate(Player player)
    {
        if (this.State is DuelState.Finishing or DuelState.Completed)
        {
            return this.Exit;
        }

        if (player == this.Requester)
        {
            return this.Area.FirstPlayerGate;
        }

        return player == this.Requested ? this.Area.SecondPlayerGate : this.Area.SpectatorsGate;
    }

    /// <summary>
    /// Adds a spectator, if the room has space for it.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns><c>true</c> if the player watches the duel.</returns>
    public bool TryAddSpectator(Player player)
    {
        lock (this.spectators)
        {
            if (this.IsDuelist(player) || this.spectators.Count >= this.MaximumSpectators || this.spectators.Contains(player))
            {
                return false;
            }

            this.spectators.Add(player);
            return true;
        }
    }

    /// <summary>
    /// Takes a spectator out of the room.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns><c>true</c> if the player watched the duel.</returns>
    public bool RemoveSpectator(Player player)
    {
        lock (this.spectators)
        {
            return this.spectators.Remove(player);
        }
    }

    /// <summary>
    /// Ends the duel when a duelist leaves the world or the game: the room is completed, so that its area is free for
    /// another duel, and the duelists are out of it.
    /// </summary>
    /// <param name="player">The leaving player.</param>
    public void Leave(Player player)
    {
        if (!this.IsDuelist(player))
        {
            return;
        }

        this.State = DuelState.Completed;
        foreach (var duelist in new[] { this.Requester, this.Requested }.Where(d => d.DuelRoom == this))
        {
            duelist.DuelRoom = null;
        }
    }

    /// <summary>
    /// Counts the kill of a duelist. When the killer reaches <see cref="MaximumScore"/>, the duel finishes and
    /// <see cref="Finished"/> is called; the winner leaves through the <see cref="Exit"/> at once and is free for another
    /// duel, the loser when it respawns there.
    /// </summary>
    /// <param name="killer">The duelist who killed the other.</param>
    /// <returns>The task.</returns>
    public async ValueTask ScoreAsync(Player killer)
    {
        if (this.State != DuelState.DuelStarted || !this.IsDuelist(killer))
        {
            return;
        }

        var score = killer == this.Requester ? ++this.ScoreRequester : ++this.ScoreRequested;
        if (score < this.MaximumScore)
        {
            return;
        }

        this.State = DuelState.Finishing;
        var loser = killer == this.Requester ? this.Requested : this.Requester;
        if (this.Finished is { } finished)
        {
            await finished(killer, loser).ConfigureAwait(false);
        }

        this.State = DuelState.Completed;
        killer.DuelRoom = null;
        if (this.Exit is { } exit)
        {
            await killer.WarpToAsync(exit).ConfigureAwait(false);
        }
    }
}
