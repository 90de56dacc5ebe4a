using RENVOLOR.DataModel.Entities;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic;

/// <summary>
/// An item which lies on the ground of a map until a player picks it up or it vanishes.
/// </summary>
public sealed class DroppedItem : ILocateable, IDisposable
{
    /// <summary>
    /// The time after the drop during which only the owners may pick the item up.
    /// </summary>
    public static readonly TimeSpan OwnerProtection = TimeSpan.FromSeconds(10);

    private readonly object pickupLock = new();

    private readonly HashSet<Player> owners;

    private readonly DateTime droppedAt = DateTime.UtcNow;

    private readonly Timer? expiryTimer;

    private bool pickedUp;

    /// <summary>
    /// Initializes a new instance of the <see cref="DroppedItem"/> class.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="position">The position on the map.</param>
    /// <param name="map">The map.</param>
    /// <param name="dropper">The player who dropped the item, if any.</param>
    /// <param name="owners">The players who may pick it up first; <c>null</c> or empty for everyone.</param>
    /// <param name="expires">If set to <c>true</c>, the item vanishes after <paramref name="duration"/>.</param>
    /// <param name="duration">The time the item stays on the ground; one minute if not given.</param>
    public DroppedItem(Item item, Point position, GameMap map, Player? dropper, IEnumerable<Player>? owners = null, bool expires = true, TimeSpan? duration = null)
    {
        this.Item = item;
        this.Position = position;
        this.CurrentMap = map;
        this.Dropper = dropper;
        this.owners = owners?.ToHashSet() ?? [];
        this.Id = ObjectIds.Next();
        if (expires)
        {
            this.expiryTimer = new Timer(_ => _ = this.CurrentMap.RemoveAsync(this).AsTask(), null, duration ?? TimeSpan.FromMinutes(1), Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>
    /// Gets the item.
    /// </summary>
    public Item Item { get; }

    /// <summary>
    /// Gets the player who dropped the item, if any.
    /// </summary>
    public Player? Dropper { get; }

    /// <inheritdoc />
    public ushort Id { get; }

    /// <summary>
    /// Gets the map on which the item lies.
    /// </summary>
    public GameMap CurrentMap { get; }

    /// <inheritdoc />
    GameMap? ILocateable.CurrentMap => this.CurrentMap;

    /// <inheritdoc />
    public Point Position { get; set; }

    /// <summary>
    /// Determines whether the player may pick up the item now.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns><c>true</c> if the player may pick it up.</returns>
    public bool MayBePickedUpBy(Player player) =>
        this.owners.Count == 0 || this.owners.Contains(player) || DateTime.UtcNow - this.droppedAt >= OwnerProtection;

    /// <summary>
    /// Tries to pick the item up into the inventory of the player. A temporary item becomes persistent in the
    /// player's persistence context.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The item in the inventory, or <c>null</c> if it couldn't be picked up.</returns>
    public async ValueTask<Item?> TryPickUpByAsync(Player player)
    {
        if (await this.TryStackOnPickUpAsync(player).ConfigureAwait(false) is { } stack)
        {
            return stack;
        }

        if (player.Inventory is not { } inventory || !this.MayBePickedUpBy(player) || inventory.CheckInvSpace(this.Item) is null)
        {
            return null;
        }

        lock (this.pickupLock)
        {
            if (this.pickedUp)
            {
                return null;
            }

            this.pickedUp = true;
        }

        var item = this.Item is TemporaryItem temporary ? temporary.MakePersistent(player.PersistenceContext) : this.Item;
        if (!await inventory.AddItemAsync(item).ConfigureAwait(false))
        {
            lock (this.pickupLock)
            {
                this.pickedUp = false;
            }

            return null;
        }

        await this.CurrentMap.RemoveAsync(this).ConfigureAwait(false);
        this.Dispose();
        return item;
    }

    /// <summary>
    /// Adds the pieces of the item to a stack of the same item in the inventory of the player which has room for
    /// them, up to the item's maximum stack size.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The stack which took the pieces, or <c>null</c> if none did.</returns>
    private async ValueTask<Item?> TryStackOnPickUpAsync(Player player)
    {
        PlugIns.ItemStacks.ItemStackRules.CurrentPlayer = player;
        var limit = this.Item.GetMaximumStackSize();
        if (limit <= 1 || player.Inventory is not { } inventory || !this.MayBePickedUpBy(player)
            || inventory.Items.FirstOrDefault(i => i.Definition == this.Item.Definition && i.Level == this.Item.Level
                && i.Durability + this.Item.Durability <= limit) is not { } stack)
        {
            return null;
        }

        lock (this.pickupLock)
        {
            if (this.pickedUp)
            {
                return null;
            }

            this.pickedUp = true;
        }

        stack.Durability += this.Item.Durability;
        await this.CurrentMap.RemoveAsync(this).ConfigureAwait(false);
        this.Dispose();
        await player.InvokeViewPlugInAsync<Views.Inventory.IItemDurabilityChangedPlugIn>(p => p.ItemDurabilityChangedAsync(stack, false)).ConfigureAwait(false);
        if (player.GameContext.PlugInManager.GetPlugInPoint<PlugIns.IItemStackedPlugIn>() is { } stacked)
        {
            await stacked.ItemStackedAsync(player, this.Item, stack).ConfigureAwait(false);
        }

        return stack;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        this.expiryTimer?.Dispose();
    }

    /// <inheritdoc />
    public override string ToString() => $"{this.Item.Definition?.Name} at {this.Position}";
}
