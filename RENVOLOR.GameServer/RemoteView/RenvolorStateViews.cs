namespace RENVOLOR.GameServer.RemoteView;

using RENVOLOR.GameLogic.Views;
using RENVOLOR.Network;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The views of the RENVOLOR feature windows of a player whose game client is connected over the network:
/// each state the game logic shows goes to the client as the feature's state packet, its JSON inside.
/// Whether the player asked for the state or it was pushed makes no difference on the wire.
/// </summary>
public sealed class RenvolorStateViews :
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

    /// <summary>
    /// Initializes a new instance of the <see cref="RenvolorStateViews"/> class.
    /// </summary>
    /// <param name="connection">The connection of the player's game client.</param>
    public RenvolorStateViews(IConnection connection)
    {
        this._connection = connection;
    }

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
