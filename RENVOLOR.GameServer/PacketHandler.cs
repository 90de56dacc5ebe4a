namespace RENVOLOR.GameServer;

using System.Buffers;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.GameLogic.Seasons;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;
using RENVOLOR.Persistence;

/// <summary>
/// Handles the packets of the game clients: the ticket login and the requests of the RENVOLOR features
/// (code F5, told apart by their sub code; in arena mode only those the arena allows pass), and after the login
/// the packets of other codes, told apart by code and sub code (characters, chat, NPC talk, skill, pick-up, duel).
/// </summary>
public sealed partial class PacketHandler
{
    /// <summary>The code of the RENVOLOR packets.</summary>
    public const byte RenvolorCode = 0xF5;

    private readonly Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> _renvolorHandlers = new();
    private readonly Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> _handlers = new();
    private readonly LoginServer _loginServer;
    private readonly byte _serverId;
    private readonly ILogger<PacketHandler> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="PacketHandler"/> class.
    /// </summary>
    /// <param name="loginServer">The login server, which keeps an account in the game only once.</param>
    /// <param name="serverId">The id of the game server.</param>
    /// <param name="logger">The logger.</param>
    public PacketHandler(LoginServer loginServer, byte serverId, ILogger<PacketHandler> logger)
    {
        this._loginServer = loginServer;
        this._serverId = serverId;
        this._logger = logger;
        this._renvolorHandlers[RenvolorTicketLogin.SubCode] = this.TicketLoginAsync;
        this.AddMissionsHandler(this._renvolorHandlers);
        this.AddOnboardingHandler(this._renvolorHandlers);
        this.AddGuildsHandler(this._renvolorHandlers);
        this.AddCommunityHandler(this._renvolorHandlers);
        this.AddGiftCodesHandler(this._renvolorHandlers);
        this.AddResetsHandler(this._renvolorHandlers);
        this.AddTopRacesHandler(this._renvolorHandlers);
        this.AddWorldBossesHandler(this._renvolorHandlers);
        this.AddCatchupCapHandler(this._renvolorHandlers);
        this.AddSeasonPlanHandler(this._renvolorHandlers);
        this.AddEscrowHandler(this._renvolorHandlers);
        this.AddMissionsActionHandler(this._renvolorHandlers);
        this.AddOnboardingActionHandler(this._renvolorHandlers);
        this.AddGuildsActionHandler(this._renvolorHandlers);
        this.AddCommunityActionHandler(this._renvolorHandlers);
        this.AddGiftCodesActionHandler(this._renvolorHandlers);
        this.AddResetsActionHandler(this._renvolorHandlers);
        this.AddTopRacesActionHandler(this._renvolorHandlers);
        this.AddWorldBossesActionHandler(this._renvolorHandlers);
        this.AddMarriageHandler(this._renvolorHandlers);
        this.AddLuckyNumberHandler(this._renvolorHandlers);
        this.AddTopUpMilestonesHandler(this._renvolorHandlers);
        this.AddTimetableHandler(this._renvolorHandlers);
        this.AddMarketHandler(this._renvolorHandlers);
        this.AddGiftCodeRedeemHandler(this._renvolorHandlers);
        this.AddAccountSafetyHandler(this._renvolorHandlers);
        this.AddSeasonNineClientHandler(this._renvolorHandlers);
        this.AddTeleportNpcHandler(this._renvolorHandlers);
        this.AddChatCommandListHandler(this._renvolorHandlers);
        this.AddDiscordInfoHandler(this._renvolorHandlers);
        this.AddUltimateAutoPlayHandler(this._renvolorHandlers);
        this.AddAutoErrorReportHandler(this._renvolorHandlers);
        this.AddJewelBankHandler(this._renvolorHandlers);
        this.AddLeftoversHandler(this._renvolorHandlers);
        this.AddMountChainHandler(this._renvolorHandlers);
        this.AddMuunHandler(this._renvolorHandlers);
        this.AddPentagramHandler(this._renvolorHandlers);
        this.AddRankingHandler(this._renvolorHandlers);
        this.AddItemStackHandler(this._renvolorHandlers);
        this.AddBugReportHandler(this._renvolorHandlers);
        this.AddGiftBoxHandler(this._renvolorHandlers);
        this.AddVipHandler(this._renvolorHandlers);
        this.AddCharacterHandlers(this._handlers);
        this.AddChatHandlers(this._handlers);
        this.AddSkillAndPickUpHandlers(this._handlers);
        this.AddItemHandlers(this._handlers);
        this.AddMerchantAndItemUseHandlers(this._handlers);
        this.AddMiniGameHandler(this._handlers);
        this.AddDuelHandlers(this._handlers);
        this.AddDuelChannelHandler(this._handlers);
        this.AddTradeAndStoreHandlers(this._handlers);
        this.AddArenaTravelHandler(this._renvolorHandlers);
        this.AddCashShopHandlers(this._handlers);
        this.AddGuildHandlers(this._handlers);
        this.AddCharacterRenameHandler(this._handlers);
        this.AddVaultPinHandlers(this._handlers);
        this.AddCastleSiegeHandlers(this._handlers);
    }

    /// <summary>
    /// Handles a packet of the player's game client.
    /// </summary>
    public async ValueTask HandleAsync(RemotePlayer player, ReadOnlySequence<byte> sequence)
    {
        Memory<byte> packet = sequence.ToArray();
        var (code, subCodeIndex) = packet.Span[0] switch
        {
            0xC1 or 0xC3 => (packet.Length > 2 ? packet.Span[2] : (byte)0, 3),
            _ => (packet.Length > 3 ? packet.Span[3] : (byte)0, 4),
        };
        if (code != RenvolorCode && packet.Length > subCodeIndex && player.Account is not null
            && this._handlers.TryGetValue((code, packet.Span[subCodeIndex]), out var otherHandler))
        {
            await otherHandler(player, packet).ConfigureAwait(false);
            return;
        }

        if (code != RenvolorCode || packet.Length <= subCodeIndex
            || !this._renvolorHandlers.TryGetValue(packet.Span[subCodeIndex], out var handler))
        {
            this._logger.LogDebug("Unhandled packet of {Player}: {Packet}", player, Convert.ToHexString(packet.Span));
            return;
        }

        if (!ArenaRules.AllowsRenvolorMessage(packet.Span[subCodeIndex]))
        {
            this._logger.LogDebug("Packet of {Player} refused in arena mode: {Packet}", player, Convert.ToHexString(packet.Span));
            return;
        }

        if (handler != this.TicketLoginAsync && player.Account is null)
        {
            this._logger.LogDebug("Packet of {Player} before the login ignored: {Packet}", player, Convert.ToHexString(packet.Span));
            return;
        }

        await handler(player, packet).ConfigureAwait(false);
    }

    /// <summary>Adds the handler of the missions request.</summary>
    partial void AddMissionsHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the onboarding request.</summary>
    partial void AddOnboardingHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the guilds request.</summary>
    partial void AddGuildsHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the community request.</summary>
    partial void AddCommunityHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the gift codes request.</summary>
    partial void AddGiftCodesHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the reset options request.</summary>
    partial void AddResetsHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the top races request.</summary>
    partial void AddTopRacesHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the world bosses request.</summary>
    partial void AddWorldBossesHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the catch-up cap request.</summary>
    partial void AddCatchupCapHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the season plan request.</summary>
    partial void AddSeasonPlanHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the escrow command.</summary>
    partial void AddEscrowHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the missions action.</summary>
    partial void AddMissionsActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the onboarding action.</summary>
    partial void AddOnboardingActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the guilds action.</summary>
    partial void AddGuildsActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the community action.</summary>
    partial void AddCommunityActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the gift codes action.</summary>
    partial void AddGiftCodesActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the reset options action.</summary>
    partial void AddResetsActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the top races action.</summary>
    partial void AddTopRacesActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the world bosses action.</summary>
    partial void AddWorldBossesActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the marriage command.</summary>
    partial void AddMarriageHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the lucky number command.</summary>
    partial void AddLuckyNumberHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the top-up milestones command.</summary>
    partial void AddTopUpMilestonesHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the timetable command.</summary>
    partial void AddTimetableHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the market command.</summary>
    partial void AddMarketHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the extended gift code redeem.</summary>
    partial void AddGiftCodeRedeemHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the account safety request and action.</summary>
    partial void AddAccountSafetyHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the season nine client request.</summary>
    partial void AddSeasonNineClientHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the teleport NPC command.</summary>
    partial void AddTeleportNpcHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the chat command list request.</summary>
    partial void AddChatCommandListHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the Discord integration info request.</summary>
    partial void AddDiscordInfoHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the ultimate auto-play request.</summary>
    partial void AddUltimateAutoPlayHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the automatic error report.</summary>
    partial void AddAutoErrorReportHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the jewel bank command.</summary>
    partial void AddJewelBankHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the leftovers command.</summary>
    partial void AddLeftoversHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the mount chain command.</summary>
    partial void AddMountChainHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the muun command.</summary>
    partial void AddMuunHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the pentagram command.</summary>
    partial void AddPentagramHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the ranking command.</summary>
    partial void AddRankingHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the item stack command.</summary>
    partial void AddItemStackHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the bug report command.</summary>
    partial void AddBugReportHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the gift box request.</summary>
    partial void AddGiftBoxHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the VIP request.</summary>
    partial void AddVipHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handlers of the character list, creation and selection.</summary>
    partial void AddCharacterHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handlers of the chat message and the NPC talk.</summary>
    partial void AddChatHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handlers of the skill and the pick-up.</summary>
    partial void AddSkillAndPickUpHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handlers of the item move and the mix.</summary>
    partial void AddItemHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handlers of the purchase from and the sale to a merchant, the use and the drop of an item.</summary>
    partial void AddMerchantAndItemUseHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the mini game entry.</summary>
    partial void AddMiniGameHandler(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handlers of the duel requests.</summary>
    partial void AddDuelHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the duel channel join.</summary>
    partial void AddDuelChannelHandler(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handler of the arena travel request.</summary>
    partial void AddArenaTravelHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handlers of the cash shop's open, close and buy.</summary>
    partial void AddCashShopHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>Adds the handlers of the guild requests (F2 50 and on).</summary>
    partial void AddGuildHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);
    /// <summary>Adds the handlers of the castle siege requests: the gate lever, the defense structures and the siege command.</summary>
    partial void AddCastleSiegeHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers);

    /// <summary>
    /// Logs the player in with a ticket the website issued for the account: the ticket is used up,
    /// and an account which is banned or otherwise blocked, or already in the game, stays out.
    /// </summary>
    private async ValueTask TicketLoginAsync(RemotePlayer player, Memory<byte> packet)
    {
        if (packet.Length < RenvolorTicketLogin.Length || player.Account is not null)
        {
            return;
        }

        RenvolorTicketLogin login = packet;
        var username = login.Username;
        if (!await WebLoginTicketStore.Shared.TryRedeemAsync(username, login.Ticket, SharedLoginTicketStore.Current).ConfigureAwait(false))
        {
            this._logger.LogInformation("Ticket login of {Account} refused: the ticket is unknown, used or expired.", username);
            await player.DisconnectAsync().ConfigureAwait(false);
            return;
        }

        // A season instance takes the account from the shared database into its own.
        if (SharedAccountStore.Current is { } sharedAccounts)
        {
            await SeasonSharedAccounts.MirrorAsync(sharedAccounts, () => player.GameContext.PersistenceContextProvider.CreateNewPlayerContext(player.GameContext.Configuration), username).ConfigureAwait(false);
        }

        var account = await player.PersistenceContext.GetAccountByLoginNameAsync(username).ConfigureAwait(false);
        if (account is null || account.State is not (AccountState.Normal or AccountState.GameMaster or AccountState.GameMasterInvisible))
        {
            this._logger.LogInformation("Ticket login of {Account} refused: the account is missing or blocked.", username);
            await player.DisconnectAsync().ConfigureAwait(false);
            return;
        }

        if (!this._loginServer.TryLogin(username, this._serverId))
        {
            this._logger.LogInformation("Ticket login of {Account} refused: the account is in the game already.", username);
            await player.DisconnectAsync().ConfigureAwait(false);
            return;
        }

        if (!LicensedPlayerLimit.TryAdmit(player, username))
        {
            this._logger.LogInformation("Ticket login of {Account} refused: the licensed player limit is reached.", username);
            this._loginServer.Logout(username);
            await player.DisconnectAsync().ConfigureAwait(false);
            return;
        }

        if (await player.PlayerState.TryAdvanceToAsync(PlayerState.LoginScreen).ConfigureAwait(false) || player.PlayerState.CurrentState == PlayerState.LoginScreen)
        {
            player.Account = account;
            await player.PlayerState.TryAdvanceToAsync(PlayerState.Authenticated).ConfigureAwait(false);
            this._logger.LogInformation("{Account} logged in with a ticket.", username);
        }
        else
        {
            this._loginServer.Logout(username);
        }
    }

    /// <summary>Sends the map and position at which the player stands now, as the answer of entering the world.</summary>
    private static ValueTask SendPositionAsync(RemotePlayer player)
        => player.Connection.SendEnteredWorldAsync(player.CurrentMap!.MapId, player.Position.X, player.Position.Y, player.Name);
}
