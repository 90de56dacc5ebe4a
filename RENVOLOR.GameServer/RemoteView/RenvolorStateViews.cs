namespace RENVOLOR.GameServer.RemoteView;

using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Interfaces;
using RENVOLOR.Network;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The views of the RENVOLOR feature windows of a player whose game client is connected over the network:
/// each state the game logic shows goes to the client as the feature's state packet, its JSON inside.
/// Whether the player asked for the state or it was pushed makes no difference on the wire. Messages, and the
/// states and changes for which 001 has no packet (marriage, lucky number, top-up milestones, timetable, market,
/// money and items), go as server messages: the feature's name and its JSON, or a line about the change.
/// </summary>
public sealed class RenvolorStateViews :
    IShowMessagePlugIn,
    IUpdateMoneyPlugIn,
    IItemAppearPlugIn,
    IItemRemovedPlugIn,
    IItemUpgradedPlugIn,
    IItemDurabilityChangedPlugIn,
    IRenvolorAccountSafetyViewPlugIn,
    IRenvolorLuckyNumberViewPlugIn,
    IRenvolorMarketViewPlugIn,
    IRenvolorMarriageViewPlugIn,
    IRenvolorTimetableViewPlugIn,
    IRenvolorTopUpMilestonesViewPlugIn,
    IRenvolorArenaTravelViewPlugIn,
    IRenvolorCatchupCapViewPlugIn,
    IRenvolorCommunityViewPlugIn,
    IRenvolorCustomRanksViewPlugIn,
    IRenvolorEscrowViewPlugIn,
    IRenvolorGiftCodesViewPlugIn,
    IRenvolorGuildsViewPlugIn,
    IRenvolorJewelBankViewPlugIn,
    IRenvolorLeftoversViewPlugIn,
    IRenvolorMissionsViewPlugIn,
    IRenvolorMountChainViewPlugIn,
    IRenvolorMuunViewPlugIn,
    IRenvolorNewsViewPlugIn,
    IRenvolorOnboardingViewPlugIn,
    IRenvolorPartyOptionsViewPlugIn,
    IRenvolorPentagramViewPlugIn,
    IRenvolorRankingViewPlugIn,
    IRenvolorResetsViewPlugIn,
    IRenvolorSeasonNineClientViewPlugIn,
    IRenvolorSeasonPlanViewPlugIn,
    IRenvolorTeleportNpcViewPlugIn,
    IRenvolorTopRacesViewPlugIn,
    IRenvolorUltimateAutoPlayViewPlugIn,
    IRenvolorWorldBossesViewPlugIn
{
    private readonly IConnection _connection;
    private readonly Player? _player;

    /// <summary>
    /// Initializes a new instance of the <see cref="RenvolorStateViews"/> class.
    /// </summary>
    /// <param name="connection">The connection of the player's game client.</param>
    /// <param name="player">The player, whose money the money view shows.</param>
    public RenvolorStateViews(IConnection connection, Player? player = null)
    {
        this._connection = connection;
        this._player = player;
    }

    /// <inheritdoc />
    public ValueTask ShowMessageAsync(string message, MessageType messageType = MessageType.BlueNormal)
        => this._connection.SendServerMessageAsync((byte)messageType, message);

    /// <inheritdoc />
    public ValueTask UpdateMoneyAsync() => this.ShowMessageAsync($"money: {this._player?.Money ?? 0}", MessageType.Information);

    /// <inheritdoc />
    public ValueTask ItemAppearAsync(Item newItem) => this.ShowMessageAsync($"item appeared: slot {newItem.ItemSlot}, {Describe(newItem)}", MessageType.Information);

    /// <inheritdoc />
    public ValueTask RemoveItemAsync(byte inventorySlot) => this.ShowMessageAsync($"item removed: slot {inventorySlot}", MessageType.Information);

    /// <inheritdoc />
    public ValueTask ItemUpgradedAsync(Item item) => this.ShowMessageAsync($"item upgraded: slot {item.ItemSlot}, {Describe(item)}", MessageType.Information);

    /// <inheritdoc />
    public ValueTask ItemDurabilityChangedAsync(Item item, bool showDurability)
        => this.ShowMessageAsync($"item durability: slot {item.ItemSlot}, {Describe(item)}", MessageType.Information);

    /// <inheritdoc />
    public ValueTask ShowAccountSafetyAsync(string json, bool requested)
        => this._connection.SendAsync(() =>
        {
            var length = RenvolorAccountSafetyStateRef.GetRequiredSize(json);
            _ = new RenvolorAccountSafetyStateRef(this._connection.Output.GetSpan(length)[..length]) { Json = json };
            return length;
        });

    /// <inheritdoc />
    public ValueTask ShowLuckyNumberAsync(string json, bool requested) => this.ShowStateMessageAsync("lucky number", json);

    /// <inheritdoc />
    public ValueTask ShowMarketAsync(string json, bool requested) => this.ShowStateMessageAsync("market", json);

    /// <inheritdoc />
    public ValueTask ShowMarriageAsync(string json, bool requested) => this.ShowStateMessageAsync("marriage", json);

    /// <inheritdoc />
    public ValueTask ShowTimetableAsync(string json, bool requested) => this.ShowStateMessageAsync("timetable", json);

    /// <inheritdoc />
    public ValueTask ShowTopUpMilestonesAsync(string json, bool requested) => this.ShowStateMessageAsync("top-up milestones", json);

    /// <inheritdoc />
    public ValueTask ShowArenaTravelAsync(string json) => this._connection.SendRenvolorArenaTravelStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowCatchupCapAsync(string json, bool requested) => this._connection.SendRenvolorCatchupCapStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowCommunityAsync(string json, bool requested)
        => this.SendAsync(json, RenvolorCommunityState.GetRequiredSize, memory => new RenvolorCommunityState(memory) { Json = json });

    /// <inheritdoc />
    public ValueTask ShowCustomRanksStateAsync(string json, bool requested) => this._connection.SendRenvolorCustomRanksStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowEscrowAsync(string json, bool requested) => this._connection.SendRenvolorEscrowStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowGiftCodesAsync(string json, bool requested)
        => this.SendAsync(json, RenvolorGiftCodesState.GetRequiredSize, memory => new RenvolorGiftCodesState(memory) { Json = json });

    /// <inheritdoc />
    public ValueTask ShowGuildsAsync(string json, bool requested)
        => this.SendAsync(json, RenvolorGuildsState.GetRequiredSize, memory => new RenvolorGuildsState(memory) { Json = json });

    /// <inheritdoc />
    public ValueTask ShowJewelBankAsync(string json, bool requested) => this._connection.SendRenvolorJewelBankStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowLeftoversAsync(string json, bool requested) => this._connection.SendRenvolorLeftoversStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowMissionsAsync(string json, bool requested)
        => this.SendAsync(json, RenvolorMissionsState.GetRequiredSize, memory => new RenvolorMissionsState(memory) { Json = json });

    /// <inheritdoc />
    public ValueTask ShowMountChainAsync(string json, bool requested) => this._connection.SendRenvolorMountChainStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowMuunAsync(string json, bool requested) => this._connection.SendRenvolorMuunStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowNewsNoticeAsync(string json) => this._connection.SendRenvolorNewsNoticeAsync(json);

    /// <inheritdoc />
    public ValueTask ShowOnboardingAsync(string json, bool requested)
        => this.SendAsync(json, RenvolorOnboardingState.GetRequiredSize, memory => new RenvolorOnboardingState(memory) { Json = json });

    /// <inheritdoc />
    public ValueTask ShowPartyOptionsAsync(string json, bool requested) => this._connection.SendRenvolorPartyOptionsStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowPentagramAsync(string json) => this._connection.SendRenvolorPentagramStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowRankingStateAsync(string json, bool requested) => this._connection.SendRenvolorRankingStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowResetsAsync(string json, bool requested)
        => this.SendAsync(json, RenvolorResetsState.GetRequiredSize, memory => new RenvolorResetsState(memory) { Json = json });

    /// <inheritdoc />
    public ValueTask ShowSeasonNineClientStateAsync(string json) => this._connection.SendRenvolorSeasonNineClientStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowSeasonPlanAsync(string json, bool requested) => this._connection.SendRenvolorSeasonPlanStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowTeleportNpcStateAsync(string json, bool requested) => this._connection.SendRenvolorTeleportNpcStateAsync(json);

    /// <inheritdoc />
    public ValueTask ShowTopRacesAsync(string json, bool requested)
        => this.SendAsync(json, RenvolorTopRacesState.GetRequiredSize, memory => new RenvolorTopRacesState(memory) { Json = json });

    /// <inheritdoc />
    public ValueTask ShowUltimateAutoPlayPolicyAsync(string json) => this._connection.SendRenvolorUltimateAutoPlayPolicyAsync(json);

    /// <inheritdoc />
    public ValueTask ShowWorldBossesAsync(string json, bool requested)
        => this.SendAsync(json, RenvolorWorldBossesState.GetRequiredSize, memory => new RenvolorWorldBossesState(memory) { Json = json });

    private static string Describe(Item item) => $"{item.Definition?.Name.ToString() ?? "?"} +{item.Level}, durability {item.Durability}";

    private ValueTask ShowStateMessageAsync(string feature, string json) => this.ShowMessageAsync($"{feature}: {json}", MessageType.Information);

    /// <summary>
    /// Sends a state packet for which the packets project has no sender: it is written with its packet
    /// structure into the output of the connection.
    /// </summary>
    private ValueTask SendAsync(string json, Func<string, int> requiredSize, Action<Memory<byte>> write)
        => this._connection.SendAsync(() =>
        {
            var length = requiredSize(json);
            write(this._connection.Output.GetMemory(length)[..length]);
            return length;
        });
}
