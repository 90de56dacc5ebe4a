namespace RENVOLOR.GameServer.RemoteView;

using System.Globalization;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlayerShopCurrencies;
using RENVOLOR.GameLogic.Views.CashShop;
using RENVOLOR.GameLogic.Views.Character;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.GameLogic.Views.NPC;
using RENVOLOR.GameLogic.Views.PlayerShop;
using RENVOLOR.GameLogic.Views.Vault;
using RENVOLOR.GameLogic.Views.World;
using RENVOLOR.Interfaces;
using RENVOLOR.Network;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The views of the character, its inventory and vault, an NPC's window, the cash shop and the skills of a player whose
/// game client is connected over the network. 001 has no packet for any of them, so each goes as a server message: a
/// line about the change (the level, the stats, a stat increase, the opened window with a merchant's store, the items
/// of the inventory or vault, the vault lock, the coins, the shop's versions, a skill's animation, a moved object and a
/// mix's result with what the chaos machine holds).
/// </summary>
public sealed class CharacterViews :
    IOpenNpcWindowPlugIn,
    IShowItemCraftingResultPlugIn,
    IUpdateLevelPlugIn,
    IUpdateCharacterStatsPlugIn,
    IUpdateCharacterBaseStatsPlugIn,
    IStatIncreaseResultPlugIn,
    IUpdateInventoryListPlugIn,
    IShowVaultPlugIn,
    IShowVaultLockChangeResponse,
    IUpdateVaultStatePlugIn,
    ICashShopViewPlugIn,
    IShowSkillAnimationPlugIn,
    IObjectMovedPlugIn,
    IShowShopCurrenciesPlugIn
{
    private readonly IConnection _connection;
    private readonly Player _player;

    /// <summary>
    /// Initializes a new instance of the <see cref="CharacterViews"/> class.
    /// </summary>
    /// <param name="connection">The connection of the player's game client.</param>
    /// <param name="player">The player whose character the views show.</param>
    public CharacterViews(IConnection connection, Player player)
    {
        this._connection = connection;
        this._player = player;
    }

    /// <inheritdoc />
    public ValueTask OpenNpcWindowAsync(NpcWindow window)
        => this.SendAsync($"NPC window: {window} (NPC {this._player.OpenedNpc?.Definition.Number})"
            + (this._player.OpenedNpc?.Definition.MerchantStore is { } store ? "; store: " + DescribeStore(store) : string.Empty));

    /// <inheritdoc />
    public ValueTask ShowResultAsync(CraftingResult result, Item? createdItem)
        => this.SendAsync($"crafting result: {result}; chaos machine: {Describe(this._player.TemporaryStorage)}");

    /// <inheritdoc />
    public ValueTask UpdateLevelAsync()
        => this.SendAsync($"level: {this.Value(Stats.Level)}, level-up points {this._player.SelectedCharacter?.LevelUpPoints}");

    /// <inheritdoc />
    public ValueTask UpdateMasterLevelAsync()
        => this.SendAsync($"master level: {this.Value(Stats.MasterLevel)}, master level-up points {this._player.SelectedCharacter?.MasterLevelUpPoints}");

    /// <inheritdoc />
    public ValueTask UpdateCharacterStatsAsync()
        => this.SendAsync($"stats: level {this.Value(Stats.Level)}, experience {this._player.SelectedCharacter?.Experience}, level-up points {this._player.SelectedCharacter?.LevelUpPoints}");

    /// <inheritdoc />
    public ValueTask UpdateCharacterBaseStatsAsync()
        => this.SendAsync($"base stats: strength {this.Value(Stats.BaseStrength)}, agility {this.Value(Stats.BaseAgility)}, vitality {this.Value(Stats.BaseVitality)}, energy {this.Value(Stats.BaseEnergy)}, command {this.Value(Stats.BaseLeadership)}");

    /// <inheritdoc />
    public ValueTask StatIncreaseResultAsync(AttributeDefinition attribute, ushort addedPoints)
        => this.SendAsync($"stat increased: {attribute.Designation} +{addedPoints} = {this.Value(attribute)}, level-up points {this._player.SelectedCharacter?.LevelUpPoints}");

    /// <inheritdoc />
    public ValueTask UpdateInventoryListAsync() => this.SendAsync("inventory: " + Describe(this._player.Inventory));

    /// <inheritdoc />
    public ValueTask ShowVaultAsync() => this.SendAsync("vault: " + Describe(this._player.Vault));

    /// <inheritdoc />
    public ValueTask ShowResponseAsync(VaultLockChangeResult result) => this.SendAsync($"vault lock: {result}");

    /// <inheritdoc />
    public ValueTask UpdateStateAsync()
        => this.SendAsync($"vault state: {(this._player.IsVaultLocked ? "locked" : "unlocked")}, PIN {(string.IsNullOrEmpty(this._player.Account?.VaultPassword) ? "none" : "set")}");

    /// <inheritdoc />
    public ValueTask ShowPointsAsync(Account account)
        => this.SendAsync($"cash shop points: WCoinC {account.WCoinC}, WCoinP {account.WCoinP}, GoblinPoints {account.GoblinPoints}");

    /// <inheritdoc />
    public ValueTask ShowVersionsAsync(CashShopConfiguration configuration)
        => this.SendAsync($"cash shop versions: script {configuration.ScriptSaleZone}.{configuration.ScriptYear}.{configuration.ScriptYearId}, banner {configuration.BannerSaleZone}.{configuration.BannerYear}.{configuration.BannerYearId}");

    /// <inheritdoc />
    public ValueTask ShowSkillAnimationAsync(IAttacker attacker, IAttackable? target, short skillNumber, bool effectApplied)
        => this.SendAsync($"skill animation: {skillNumber} of {attacker} at {target}, applied {effectApplied}");

    /// <inheritdoc />
    public ValueTask ObjectMovedAsync(ILocateable movedObject, MoveType moveType)
        => this.SendAsync($"moved ({moveType}): {movedObject} to {movedObject.Position.X},{movedObject.Position.Y}");

    /// <inheritdoc />
    public ValueTask ShowShopCurrenciesAsync(IReadOnlyList<ItemDefinition> priceItems, IReadOnlyList<CashShopCoinType> coinTypes)
        => this.SendAsync("shop currencies: " + string.Join(", ", ShopPrices.GetAllowedChatNames(this._player.GameContext)));

    /// <summary>Describes the items of a storage: slot, name, level and durability of each.</summary>
    internal static string Describe(IStorage? storage)
        => storage?.Items.Any() is true
            ? string.Join("; ", storage.Items.OrderBy(i => i.ItemSlot).Select(i => $"slot {i.ItemSlot} {i.Definition?.Name.GetTranslation(CultureInfo.GetCultureInfo("en"), true) ?? "?"} +{i.Level}, durability {i.Durability}"))
            : "empty";

    /// <summary>Describes the items of a merchant's store: slot, name, level and price of each.</summary>
    private static string DescribeStore(ItemStorage store)
        => store.Items.Any()
            ? string.Join("; ", store.Items.OrderBy(i => i.ItemSlot).Select(i => i.Definition is null
                ? $"slot {i.ItemSlot} ?"
                : $"slot {i.ItemSlot} {i.Definition.Name.GetTranslation(CultureInfo.GetCultureInfo("en"), true)} +{i.Level}, price {new ItemPriceCalculator().CalculateFinalBuyingPrice(i)}"))
            : "empty";

    private float Value(AttributeDefinition attribute) => this._player.Attributes?[attribute] ?? 0;

    private ValueTask SendAsync(string line) => this._connection.SendServerMessageAsync((byte)MessageType.Information, line);
}
