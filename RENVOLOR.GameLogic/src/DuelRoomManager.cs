namespace RENVOLOR.GameLogic;

/// <summary>
/// Hands out the duel areas of the configuration; an area is free while no unfinished duel uses it.
/// </summary>
public class DuelRoomManager
{
    private readonly IGameContext gameContext;

    private readonly List<DuelRoom> rooms = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="DuelRoomManager"/> class.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    public DuelRoomManager(IGameContext gameContext)
    {
        this.gameContext = gameContext;
    }

    /// <summary>
    /// Gets a room in a free duel area for the two players.
    /// </summary>
    /// <param name="requester">The player who requested the duel.</param>
    /// <param name="requested">The requested player.</param>
    /// <returns>The room, or <c>null</c> if no area is free.</returns>
    public ValueTask<DuelRoom?> GetFreeDuelRoomAsync(Player requester, Player requested)
    {
        if (this.gameContext.Configuration.DuelConfiguration is not { } configuration)
        {
            return ValueTask.FromResult<DuelRoom?>(null);
        }

        lock (this.rooms)
        {
            this.rooms.RemoveAll(r => r.State == DuelState.Completed);
            var area = configuration.DuelAreas.OrderBy(a => a.Index).FirstOrDefault(a => this.rooms.All(r => r.Area != a));
            if (area is null)
            {
                return ValueTask.FromResult<DuelRoom?>(null);
            }

            var room = new DuelRoom(area, requester, requested, configuration.MaximumScore, configuration.MaximumSpectatorsPerDuelRoom);
            this.rooms.Add(room);
            return ValueTask.FromResult<DuelRoom?>(room);
        }
    }
}
