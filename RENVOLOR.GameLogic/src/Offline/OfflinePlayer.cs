namespace RENVOLOR.GameLogic.Offline;

/// <summary>
/// A player which stays in the game without a client after its owner disconnected, e.g. to keep the personal shop open.
/// </summary>
public class OfflinePlayer : Player
{
    private readonly OfflinePlayerEventQueue eventQueue;

    /// <summary>
    /// Initializes a new instance of the <see cref="OfflinePlayer"/> class.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <param name="accountLoginName">The login name of the account.</param>
    public OfflinePlayer(IGameContext gameContext, string accountLoginName)
        : base(gameContext)
    {
        this.AccountLoginName = accountLoginName;
        this.eventQueue = new OfflinePlayerEventQueue(this.Logger);
    }

    /// <summary>
    /// Gets the login name of the account.
    /// </summary>
    public string AccountLoginName { get; }

    /// <summary>
    /// Gets or sets the time at which the offline session ends; <c>null</c> if it has no end.
    /// </summary>
    public DateTime? EndsAtUtc { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the offline trade stops when the shop is sold out.
    /// </summary>
    public bool StopWhenSoldOut { get; set; }

    /// <summary>
    /// Gets the time at which the offline session ends; <c>null</c> if it has no end. Another name of <see cref="EndsAtUtc"/>.
    /// </summary>
    public DateTime? OffTradeExpiresAtUtc => this.EndsAtUtc;

    /// <summary>
    /// Gets a value indicating whether this offline player keeps a personal shop open (offline trade).
    /// </summary>
    public bool IsOffTrade { get; init; }

    /// <summary>
    /// Gets the time (UTC) at which the offline session started.
    /// </summary>
    public DateTime StartTimestamp { get; } = DateTime.UtcNow;

    /// <summary>
    /// Gets or sets the spot where the player hunts, if it was ordered to one.
    /// </summary>
    internal HuntingSpot? HuntingSpot { get; set; }

    /// <summary>
    /// Gets the queue which runs work for this player one after the other.
    /// </summary>
    /// <returns>The event queue.</returns>
    public OfflinePlayerEventQueue GetEventQueue() => this.eventQueue;

    /// <inheritdoc />
    public override async ValueTask DisconnectAsync()
    {
        this.eventQueue.Complete();
        await base.DisconnectAsync().ConfigureAwait(false);
    }
}
