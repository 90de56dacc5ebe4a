using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Interactions;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.GameLogic.Views.Vault;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The vault, trade, cash shop, invisibility, account grant, respawn and item durability members of a player.
/// </summary>
public partial class Player
{
    /// <summary>
    /// The number of the magic effect which makes a game master invisible, when the configuration defines none.
    /// </summary>
    private const short InvisibleEffectNumber = 18;

    /// <summary>
    /// The name of the magic effect which makes a game master invisible.
    /// </summary>
    private const string InvisibleEffectName = "Invisible";

    private readonly List<(IElement Element, AttributeDefinition Target)> accountGrantElements = new();

    private IStorage? vault;

    /// <summary>
    /// Gets the vault of the account, or <c>null</c> if the account has none.
    /// </summary>
    public IStorage? Vault
    {
        get
        {
            if (this.Account?.Vault is not { } itemStorage)
            {
                return null;
            }

            if (this.vault is not Storage { } storage || !ReferenceEquals(storage.ItemStorage, itemStorage))
            {
                this.vault = new Storage(InventoryConstants.WarehouseSize, 0, 0, itemStorage);
            }

            return this.vault;
        }
    }

    /// <summary>
    /// Opens the vault, unless it is locked or the Arena refuses it: an account without a vault gets its empty one, kept with the account.
    /// </summary>
    /// <returns>The task.</returns>
    public async ValueTask OpenVaultAsync()
    {
        if (await ArenaRules.RefuseAsync(this, ArenaRules.Action.Vault).ConfigureAwait(false))
        {
            return;
        }

        if (this.IsVaultLocked)
        {
            await this.ShowBlueMessageAsync("The vault is locked.").ConfigureAwait(false);
            return;
        }

        this.Account!.Vault ??= this.PersistenceContext.CreateNew<ItemStorage>();
        await this.InvokeViewPlugInAsync<IShowVaultPlugIn>(p => p.ShowVaultAsync()).ConfigureAwait(false);
    }

    /// <summary>
    /// Gets or sets the partner with whom the player trades at the moment.
    /// </summary>
    public ITrader? TradingPartner { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the player has opened the cash shop.
    /// </summary>
    public bool IsCashShopOpen { get; set; }

    /// <summary>
    /// Gets or sets the time after which the player respawns after death, e.g. in an arena battle;
    /// <c>null</c> for the usual delay.
    /// </summary>
    public TimeSpan? RespawnDelay { get; set; }

    /// <summary>
    /// Adds the effect which makes the player invisible to others, until it's removed.
    /// </summary>
    /// <returns>The task.</returns>
    public async ValueTask AddInvisibleEffectAsync()
    {
        var definition = this.GameContext.Configuration.MagicEffects?
                             .FirstOrDefault(e => e.Name.ValueInNeutralLanguage == InvisibleEffectName)
                         ?? new MagicEffectDefinition { Number = InvisibleEffectNumber, Name = InvisibleEffectName, InformObservers = true };
        if (this.MagicEffectList.ContainsEffect(definition.Number))
        {
            return;
        }

        await this.MagicEffectList.AddEffectAsync(new MagicEffect(Timeout.InfiniteTimeSpan, definition, [])).ConfigureAwait(false);
    }

    /// <summary>
    /// Removes the effect which makes the player invisible to others, if it is active.
    /// </summary>
    /// <returns>The task.</returns>
    public async ValueTask RemoveInvisibleEffectAsync()
    {
        var number = this.GameContext.Configuration.MagicEffects?
                         .FirstOrDefault(e => e.Name.ValueInNeutralLanguage == InvisibleEffectName)?.Number
                     ?? InvisibleEffectNumber;
        if (this.MagicEffectList.TryGetEffect(number, out var effect) && effect is not null)
        {
            await effect.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Applies the account attribute grants which are valid now to the attributes of the player, in place of the
    /// ones applied before; grants which expired or were removed stop applying.
    /// </summary>
    public void RefreshAccountAttributeGrants()
    {
        if (this.Attributes is not { } attributes)
        {
            return;
        }

        lock (this.accountGrantElements)
        {
            foreach (var (element, target) in this.accountGrantElements)
            {
                attributes.RemoveElement(element, target);
            }

            this.accountGrantElements.Clear();
            var now = DateTime.UtcNow;
            foreach (var grant in this.Account?.AttributeGrants ?? [])
            {
                if (grant.Attribute is { } target && grant.IsValidAt(now))
                {
                    var element = new ConstantElement(grant.Value);
                    attributes.AddElement(element, target);
                    this.accountGrantElements.Add((element, target));
                }
            }
        }
    }

    /// <summary>
    /// Decreases the durability of an item of the inventory, not below zero, and shows the client the new
    /// durability when its whole number changed.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="decrement">The durability to take off.</param>
    /// <returns>The task.</returns>
    public async ValueTask DecreaseItemDurabilityAsync(Item item, double decrement)
    {
        var previous = (int)item.Durability;
        item.Durability = Math.Max(0, item.Durability - decrement);
        if ((int)item.Durability != previous)
        {
            await this.InvokeViewPlugInAsync<IItemDurabilityChangedPlugIn>(p => p.ItemDurabilityChangedAsync(item, true)).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Removes an item from the inventory, deletes it and tells the client that its slot is free.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>The task.</returns>
    public async ValueTask DestroyInventoryItemAsync(Item item)
    {
        if (this.Inventory is not { } inventory)
        {
            return;
        }

        var slot = item.ItemSlot;
        await inventory.RemoveItemAsync(item).ConfigureAwait(false);
        await this.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
        await this.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(slot)).ConfigureAwait(false);
    }
}
