using System.Collections.Concurrent;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.GameLogic.MiniGames;

/// <summary>
/// The context of one running mini game: its definition, its map, its players and its state.
/// The changes of the state fire the mini game plug-in points.
/// </summary>
public class MiniGameContext
{
    private readonly ConcurrentDictionary<Player, byte> players = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="MiniGameContext"/> class.
    /// </summary>
    /// <param name="definition">The definition of the mini game.</param>
    /// <param name="gameContext">The game context.</param>
    /// <param name="map">The map on which the game is played.</param>
    public MiniGameContext(MiniGameDefinition definition, IGameContext gameContext, GameMap map)
    {
        this.Definition = definition;
        this.GameContext = gameContext;
        this.Map = map;
        gameContext.MiniGames.Add(this);
    }

    /// <summary>
    /// Gets the definition of the mini game.
    /// </summary>
    public MiniGameDefinition Definition { get; }

    /// <summary>
    /// Gets the game context.
    /// </summary>
    public IGameContext GameContext { get; }

    /// <summary>
    /// Gets the map on which the game is played.
    /// </summary>
    public GameMap Map { get; }

    /// <summary>
    /// Gets the state of the game.
    /// </summary>
    public MiniGameState State { get; private set; }

    /// <summary>
    /// Gets a value indicating whether players may kill each other in this game.
    /// </summary>
    public virtual bool AllowPlayerKilling => false;

    /// <summary>
    /// Gets the number of players in the game.
    /// </summary>
    public int PlayerCount => this.players.Count;

    /// <summary>
    /// Gets the players of the game.
    /// </summary>
    public IReadOnlyCollection<Player> Players => this.players.Keys.ToList();

    /// <summary>
    /// Gets the gate at which a player of this game spawns; by default the entrance of the game.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The gate, or <c>null</c> if the game names none.</returns>
    public virtual ExitGate? GetSpawnGate(Player player) => this.Definition.Entrance;

    /// <summary>
    /// Determines whether the player may use the skill on the target in this game; by default every skill is allowed.
    /// </summary>
    /// <param name="skill">The skill.</param>
    /// <param name="player">The player.</param>
    /// <param name="target">The target.</param>
    /// <returns><c>true</c> if the skill may be used.</returns>
    public virtual bool IsSkillAllowed(Skill skill, Player player, IAttackable target) => true;

    /// <summary>
    /// Opens the entrance of the game.
    /// </summary>
    /// <returns>The task.</returns>
    public async ValueTask OpenEntranceAsync()
    {
        this.State = MiniGameState.Open;
        if (this.GameContext.PlugInManager.GetPlugInPoint<IMiniGameEntranceOpenedPlugIn>() is { } plugIn)
        {
            await plugIn.MiniGameEntranceOpenedAsync(this).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Lets the player enter the game, while its entrance is open and it has space.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns><c>true</c> if the player entered.</returns>
    public async ValueTask<bool> TryEnterAsync(Player player)
    {
        if (this.State != MiniGameState.Open
            || player.CurrentMiniGame is not null
            || (this.Definition.MaximumPlayerCount > 0 && this.players.Count >= this.Definition.MaximumPlayerCount)
            || !this.players.TryAdd(player, 0))
        {
            return false;
        }

        player.CurrentMiniGame = this;
        if (this.GetSpawnGate(player) is { } gate)
        {
            await player.WarpToAsync(gate).ConfigureAwait(false);
        }

        return true;
    }

    /// <summary>
    /// Removes the player from the game.
    /// </summary>
    /// <param name="player">The player.</param>
    public void Leave(Player player)
    {
        if (this.players.TryRemove(player, out _) && player.CurrentMiniGame == this)
        {
            player.CurrentMiniGame = null;
        }
    }

    /// <summary>
    /// Starts the game with the players who entered.
    /// </summary>
    /// <returns>The task.</returns>
    public virtual async ValueTask StartAsync()
    {
        this.State = MiniGameState.Playing;
        if (this.GameContext.PlugInManager.GetPlugInPoint<IMiniGameStartedPlugIn>() is { } plugIn)
        {
            await plugIn.MiniGameStartedAsync(this, this.Players).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Ends the game and tells the plug-ins who won and who finished it.
    /// </summary>
    /// <param name="winner">The winner, if there is one.</param>
    /// <param name="finishers">The players who finished the game.</param>
    /// <returns>The task.</returns>
    public virtual async ValueTask EndAsync(Player? winner, IReadOnlyCollection<Player> finishers)
    {
        if (this.State == MiniGameState.Ended)
        {
            return;
        }

        this.State = MiniGameState.Ended;
        this.GameContext.MiniGames.Remove(this);
        if (this.GameContext.PlugInManager.GetPlugInPoint<IMiniGameEndedPlugIn>() is { } plugIn)
        {
            await plugIn.MiniGameEndedAsync(this, winner, finishers).ConfigureAwait(false);
        }

        foreach (var player in this.Players)
        {
            this.Leave(player);
        }
    }
}
