using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Money which lies on the ground of a map until a player picks it up or it vanishes.
/// </summary>
public sealed class DroppedMoney : ILocateable, IDisposable
{
    private readonly Timer expiryTimer;

    private int pickedUp;

    /// <summary>
    /// Initializes a new instance of the <see cref="DroppedMoney"/> class.
    /// </summary>
    /// <param name="amount">The amount of money.</param>
    /// <param name="position">The position on the map.</param>
    /// <param name="map">The map.</param>
    /// <param name="duration">The time the money stays on the ground; one minute if not given.</param>
    public DroppedMoney(uint amount, Point position, GameMap map, TimeSpan? duration = null)
    {
        this.Amount = amount;
        this.Position = position;
        this.CurrentMap = map;
        this.Id = ObjectIds.Next();
        this.expiryTimer = new Timer(_ => _ = this.CurrentMap.RemoveAsync(this).AsTask(), null, duration ?? TimeSpan.FromMinutes(1), Timeout.InfiniteTimeSpan);
    }

    /// <summary>
    /// Gets the amount of money.
    /// </summary>
    public uint Amount { get; }

    /// <inheritdoc />
    public ushort Id { get; }

    /// <summary>
    /// Gets the map on which the money lies.
    /// </summary>
    public GameMap CurrentMap { get; }

    /// <inheritdoc />
    GameMap? ILocateable.CurrentMap => this.CurrentMap;

    /// <inheritdoc />
    public Point Position { get; set; }

    /// <summary>
    /// Tries to pick the money up into the inventory of the player.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns><c>true</c> if the player got the money.</returns>
    public async ValueTask<bool> TryPickUpByAsync(Player player)
    {
        if (Interlocked.Exchange(ref this.pickedUp, 1) == 1)
        {
            return false;
        }

        var amount = (int)Math.Min(this.Amount, int.MaxValue);
        if (player.GameContext.Configuration.ClampMoneyOnPickup)
        {
            amount = Math.Min(amount, Math.Max(0, player.GameContext.Configuration.MaximumInventoryMoney - player.Money));
        }

        if (amount <= 0 || !player.TryAddMoney(amount))
        {
            this.pickedUp = 0;
            return false;
        }

        await this.CurrentMap.RemoveAsync(this).ConfigureAwait(false);
        this.Dispose();
        if (player.GameContext.PlugInManager.GetPlugInPoint<IMoneyPickedUpPlugIn>() is { } plugIn)
        {
            await plugIn.MoneyPickedUpAsync(player, (uint)amount).ConfigureAwait(false);
        }

        return true;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        this.expiryTimer.Dispose();
    }

    /// <inheritdoc />
    public override string ToString() => $"{this.Amount} money at {this.Position}";
}
