// Stand-in for the players' game client, which is an outside program: it speaks just enough of the wire
// protocol (the packets of RENVOLOR.Network.Packets) to ask the connect server for the game servers,
// connect to one, log in with a ticket, list, create and select a character, send a feature's request, a chat line,
// a whisper, an NPC talk, a skill or a pick-up, and read what comes back (chat lines among it).
namespace GameClient;

using System.Buffers;
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Channels;
using RENVOLOR.Network;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// A connection of the stand-in game client to the connect server or a game server.
/// </summary>
public sealed class GameClient : IAsyncDisposable
{
    /// <summary>The feature requests the client can send, by the feature's name.</summary>
    public static readonly IReadOnlyDictionary<string, Func<Memory<byte>, int>> FeatureRequests = new Dictionary<string, Func<Memory<byte>, int>>(StringComparer.OrdinalIgnoreCase)
    {
        ["missions"] = memory => { _ = new RenvolorMissionsRequest(memory); return RenvolorMissionsRequest.Length; },
        ["guilds"] = memory => { _ = new RenvolorGuildsRequest(memory); return RenvolorGuildsRequest.Length; },
        ["community"] = memory => { _ = new RenvolorCommunityRequest(memory); return RenvolorCommunityRequest.Length; },
        ["onboarding"] = memory => { _ = new RenvolorOnboardingRequest(memory); return RenvolorOnboardingRequest.Length; },
        ["resets"] = memory => { _ = new RenvolorResetsRequest(memory); return RenvolorResetsRequest.Length; },
        ["topraces"] = memory => { _ = new RenvolorTopRacesRequest(memory); return RenvolorTopRacesRequest.Length; },
        ["worldbosses"] = memory => { _ = new RenvolorWorldBossesRequest(memory); return RenvolorWorldBossesRequest.Length; },
        ["giftcodes"] = memory => { _ = new RenvolorGiftCodesRequest(memory); return RenvolorGiftCodesRequest.Length; },
        ["catchupcap"] = memory => { _ = new RenvolorCatchupCapRequest(memory); return RenvolorCatchupCapRequest.Length; },
        ["seasonplan"] = memory => { _ = new RenvolorSeasonPlanRequest(memory); return RenvolorSeasonPlanRequest.Length; },
        ["chatcommands"] = memory => { _ = new ChatCommandListRequestRef(memory.Span); return ChatCommandListRequestRef.Length; },
        ["discord"] = memory => { _ = new DiscordIntegrationInfoRequestRef(memory.Span); return DiscordIntegrationInfoRequestRef.Length; },
        ["autoplay"] = memory => { _ = new RenvolorUltimateAutoPlayRequestRef(memory.Span); return RenvolorUltimateAutoPlayRequestRef.Length; },
    };

    private readonly Connection _connection;
    private readonly Channel<byte[]> _received = Channel.CreateUnbounded<byte[]>();
    private uint _requestId;

    private GameClient(Connection connection)
    {
        this._connection = connection;
        connection.PacketReceived += packet =>
        {
            this._received.Writer.TryWrite(packet.ToArray());
            return ValueTask.CompletedTask;
        };
        connection.Disconnected += () =>
        {
            this._received.Writer.TryComplete();
            return ValueTask.CompletedTask;
        };
        _ = connection.BeginReceiveAsync();
    }

    /// <summary>
    /// Connects to a server.
    /// </summary>
    public static async Task<GameClient> ConnectAsync(string host, int port, CancellationToken cancellationToken = default)
    {
        var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
        await socket.ConnectAsync(host, port, cancellationToken).ConfigureAwait(false);
        return new GameClient(Connection.Create(socket));
    }

    /// <summary>
    /// Waits for the next packet from the server; null when the server closed the connection.
    /// </summary>
    public async Task<byte[]?> ReceiveAsync(TimeSpan timeout)
    {
        using var cancellation = new CancellationTokenSource(timeout);
        try
        {
            return await this._received.Reader.ReadAsync(cancellation.Token).ConfigureAwait(false);
        }
        catch (ChannelClosedException)
        {
            return null;
        }
    }

    /// <summary>
    /// Asks the connect server for its game servers: their ids and load in percent.
    /// </summary>
    public async Task<IReadOnlyList<(ushort Id, byte Load)>> RequestServerListAsync(TimeSpan timeout)
    {
        await this.SendAsync(memory => WriteConnectServerRequest(memory.Span, 0x06, null)).ConfigureAwait(false);
        var answer = await this.ReceiveAsync(packet => packet is [0xC2, _, _, 0xF4, 0x06, ..], timeout).ConfigureAwait(false);
        var count = BinaryPrimitives.ReadUInt16BigEndian(answer.AsSpan(5));
        return Enumerable.Range(0, count)
            .Select(i => (BinaryPrimitives.ReadUInt16LittleEndian(answer.AsSpan(7 + (i * 4))), answer[9 + (i * 4)]))
            .ToList();
    }

    /// <summary>
    /// Asks the connect server for the address and port of a game server.
    /// </summary>
    public async Task<(string Host, int Port)> RequestConnectionInfoAsync(ushort serverId, TimeSpan timeout)
    {
        await this.SendAsync(memory => WriteConnectServerRequest(memory.Span, 0x03, serverId)).ConfigureAwait(false);
        var answer = await this.ReceiveAsync(packet => packet is [0xC1, _, 0xF4, 0x03, ..], timeout).ConfigureAwait(false);
        var host = Encoding.ASCII.GetString(answer, 4, 16).TrimEnd('\0');
        return (host, BinaryPrimitives.ReadUInt16LittleEndian(answer.AsSpan(20)));
    }

    /// <summary>
    /// Logs in at the game server with the ticket which the website gave the account.
    /// </summary>
    public ValueTask LoginWithTicketAsync(string username, string ticket)
        => this.SendAsync(memory =>
        {
            _ = new RenvolorTicketLogin(memory[..RenvolorTicketLogin.Length]) { Username = username, Ticket = ticket };
            return RenvolorTicketLogin.Length;
        });

    /// <summary>
    /// Sends the request of a feature, see <see cref="FeatureRequests"/>.
    /// </summary>
    public ValueTask RequestFeatureAsync(string feature) => this.SendAsync(FeatureRequests[feature]);

    /// <summary>
    /// Sends a step of the game: <c>characters</c> (the character list), <c>create:&lt;class number&gt;:&lt;name&gt;</c>,
    /// <c>select:&lt;name&gt;</c>, <c>chat:&lt;text&gt;</c>, <c>npc:&lt;NPC number&gt;</c>,
    /// <c>skill:&lt;skill number&gt;:&lt;monster number&gt;[:&lt;player name&gt;]</c>, <c>pickup</c>, or a feature's name; the
    /// commands <c>jewelbank:&lt;action&gt;[:&lt;slot&gt;[:&lt;amount&gt;[:&lt;key&gt;]]]</c>, <c>leftovers:</c>,
    /// <c>mountchain:</c> or <c>ranking:&lt;action&gt;[:&lt;id or payload&gt;]</c>, <c>muun:&lt;action&gt;[:&lt;slot&gt;]</c>
    /// and <c>pentagram:&lt;action&gt;[:&lt;slot&gt;[:&lt;index&gt;[:&lt;terms&gt;]]]</c>;
    /// <c>whisper:&lt;name&gt;:&lt;text&gt;</c>; <c>pin:&lt;PIN&gt;</c> (the account safety's PIN, which unlocks the vault, too); <c>duelchannel:&lt;channel&gt;</c>, <c>duelquit:&lt;channel&gt;</c>, <c>arena:&lt;action&gt;:&lt;index&gt;</c>;
    /// <c>duel:&lt;name&gt;</c>, <c>duelresponse:&lt;name&gt;:&lt;0|1&gt;</c>, <c>duelstop</c>.
    /// Guilds: <c>guildcreate:&lt;guild name&gt;</c>, <c>guildjoin:&lt;guild master&gt;</c>, <c>guildanswer:&lt;name&gt;:&lt;0|1&gt;</c>,
    /// <c>alliance:&lt;guild master&gt;</c>, <c>allianceanswer:&lt;guild master&gt;:&lt;0|1&gt;</c>.
    /// Items and mini games: <c>move:&lt;inventory|chaos|vault&gt;:&lt;slot&gt;:&lt;inventory|chaos|vault&gt;:&lt;slot&gt;</c>,
    /// <c>mix:&lt;crafting number&gt;[:&lt;socket slot&gt;]</c>, <c>minigame:&lt;type number&gt;:&lt;game level&gt;</c>;
    /// <c>buy:&lt;store slot&gt;</c>, <c>sell:&lt;inventory slot&gt;</c>, <c>use:&lt;inventory slot&gt;</c>, <c>drop:&lt;inventory slot&gt;</c>.
    /// Cash shop and escrow: <c>cashshop:&lt;open|close|buy&gt;[:&lt;package number&gt;]</c>, <c>escrow:&lt;action&gt;[:&lt;payload&gt;]</c>.
    /// Trade and personal store: <c>trade:&lt;name&gt;</c>, <c>tradeanswer:&lt;name&gt;:&lt;0|1&gt;</c>, <c>tradeitem:&lt;slot&gt;</c>,
    /// <c>trademoney:&lt;amount&gt;</c>, <c>tradeconfirm</c>, <c>tradecancel</c>, <c>store:&lt;open|close&gt;</c>, <c>storeview:&lt;name&gt;</c>,
    /// <c>storebuy:&lt;name&gt;:&lt;store slot&gt;</c>.
    /// Castle siege: <c>gate:&lt;1 open|0 close&gt;</c>, <c>siegebuy:&lt;NPC number&gt;:&lt;index&gt;</c>,
    /// <c>siegerepair:&lt;NPC number&gt;:&lt;index&gt;</c>, <c>siegelist:&lt;NPC number&gt;</c>,
    /// <c>siegecommand:&lt;group&gt;:&lt;x&gt;:&lt;y&gt;:&lt;0 attack|1 defend|2 wait&gt;</c>, <c>siegeregister</c>, <c>siegemark:&lt;inventory slot&gt;</c>.
    /// </summary>
    public ValueTask SendStepAsync(string step)
    {
        var (kind, argument) = step.IndexOf(':') is var colon and > 0 ? (step[..colon], step[(colon + 1)..]) : (step, string.Empty);
        return kind.ToLowerInvariant() switch
        {
            "characters" => this.SendAsync(memory => { _ = new CharacterListRequestRef(memory.Span); return CharacterListRequestRef.Length; }),
            "create" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':', 2);
                _ = new CharacterCreateRequestRef(memory.Span) { CharacterClass = byte.Parse(parts[0]), Name = parts[1] };
                return CharacterCreateRequestRef.Length;
            }),
            "select" => this.SendAsync(memory => { _ = new CharacterSelectRequestRef(memory.Span) { Name = argument }; return CharacterSelectRequestRef.Length; }),
            "chat" => this.SendAsync(memory =>
            {
                var length = ChatMessageRef.GetRequiredSize(argument);
                _ = new ChatMessageRef(memory.Span[..length]) { Message = argument };
                return length;
            }),
            "npc" => this.SendAsync(memory => { _ = new NpcTalkRequestRef(memory.Span) { NpcNumber = ushort.Parse(argument) }; return NpcTalkRequestRef.Length; }),
            "skill" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':', 3);
                _ = new SkillRequestRef(memory.Span) { SkillNumber = ushort.Parse(parts[0]), TargetNumber = ushort.Parse(parts[1]), TargetName = parts.ElementAtOrDefault(2) };
                return SkillRequestRef.Length;
            }),
            "pickup" => this.SendAsync(memory => { _ = new PickUpRequestRef(memory.Span); return PickUpRequestRef.Length; }),

            // The item move (storages inventory, chaos or vault), the mix and the mini game entry (F2 60, 61, 62).
            "move" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':');
                _ = new ItemMoveRequestRef(memory.Span[..ItemMoveRequestRef.Length])
                {
                    FromStorage = StorageNumber(parts[0]), FromSlot = byte.Parse(parts[1]), ToStorage = StorageNumber(parts[2]), ToSlot = byte.Parse(parts[3]),
                };
                return ItemMoveRequestRef.Length;
            }),
            "mix" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':');
                _ = new ItemMixRequestRef(memory.Span[..ItemMixRequestRef.Length]) { MixType = byte.Parse(parts[0]), SocketSlot = parts.Length > 1 ? byte.Parse(parts[1]) : (byte)0 };
                return ItemMixRequestRef.Length;
            }),
            "minigame" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':');
                _ = new MiniGameEnterRequestRef(memory.Span[..MiniGameEnterRequestRef.Length]) { GameType = byte.Parse(parts[0]), GameLevel = byte.Parse(parts[1]) };
                return MiniGameEnterRequestRef.Length;
            }),
            // The purchase from and the sale to the opened merchant, the use and the drop of an item (F2 40, 41, 42, 43).
            "buy" => this.SendAsync(memory => { _ = new NpcItemBuyRequestRef(memory.Span[..NpcItemBuyRequestRef.Length]) { Slot = byte.Parse(argument) }; return NpcItemBuyRequestRef.Length; }),
            "sell" => this.SendAsync(memory => { _ = new NpcItemSellRequestRef(memory.Span[..NpcItemSellRequestRef.Length]) { Slot = byte.Parse(argument) }; return NpcItemSellRequestRef.Length; }),
            "use" => this.SendAsync(memory => { _ = new ItemConsumeRequestRef(memory.Span[..ItemConsumeRequestRef.Length]) { Slot = byte.Parse(argument) }; return ItemConsumeRequestRef.Length; }),
            "drop" => this.SendAsync(memory => { _ = new ItemDropRequestRef(memory.Span[..ItemDropRequestRef.Length]) { Slot = byte.Parse(argument) }; return ItemDropRequestRef.Length; }),
            // The castle siege: the gate lever, the defense structures, the siege command, the registration and its marks (F2 70 to 76).
            "gate" => this.SendAsync(memory => { _ = new CastleSiegeGateOperateRequestRef(memory.Span[..CastleSiegeGateOperateRequestRef.Length]) { Open = byte.Parse(argument) }; return CastleSiegeGateOperateRequestRef.Length; }),
            "siegebuy" or "siegerepair" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':');
                var (number, index) = (ushort.Parse(parts[0]), byte.Parse(parts[1]));
                if (kind.Equals("siegebuy", StringComparison.OrdinalIgnoreCase))
                {
                    _ = new CastleSiegeNpcBuyRequestRef(memory.Span[..CastleSiegeNpcBuyRequestRef.Length]) { NpcNumber = number, NpcIndex = index };
                }
                else
                {
                    _ = new CastleSiegeNpcRepairRequestRef(memory.Span[..CastleSiegeNpcRepairRequestRef.Length]) { NpcNumber = number, NpcIndex = index };
                }

                return CastleSiegeNpcBuyRequestRef.Length;
            }),
            "siegelist" => this.SendAsync(memory => { _ = new CastleSiegeNpcListRequestRef(memory.Span[..CastleSiegeNpcListRequestRef.Length]) { MonsterNumber = ushort.Parse(argument) }; return CastleSiegeNpcListRequestRef.Length; }),
            "siegecommand" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':').Select(byte.Parse).ToArray();
                _ = new CastleSiegeCommandRequestRef(memory.Span[..CastleSiegeCommandRequestRef.Length]) { Team = parts[0], PositionX = parts[1], PositionY = parts[2], Command = parts[3] };
                return CastleSiegeCommandRequestRef.Length;
            }),
            "siegeregister" => this.SendAsync(memory => { _ = new CastleSiegeRegisterRequestRef(memory.Span[..CastleSiegeRegisterRequestRef.Length]); return CastleSiegeRegisterRequestRef.Length; }),
            "siegemark" => this.SendAsync(memory => { _ = new CastleSiegeMarkRequestRef(memory.Span[..CastleSiegeMarkRequestRef.Length]) { Slot = byte.Parse(argument) }; return CastleSiegeMarkRequestRef.Length; }),
            "jewelbank" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':', 4);
                var key = parts.Length > 3 ? parts[3] : string.Empty;
                var length = RenvolorJewelBankCommand.GetRequiredSize(key);
                _ = new RenvolorJewelBankCommand(memory[..length])
                {
                    Action = byte.Parse(parts[0]), Slot = parts.Length > 1 ? byte.Parse(parts[1]) : (byte)0, Amount = parts.Length > 2 ? uint.Parse(parts[2]) : 0, Key = key,
                };
                return length;
            }),
            "leftovers" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':', 2);
                var length = RenvolorLeftoversCommand.GetRequiredSize(parts.ElementAtOrDefault(1) ?? string.Empty);
                _ = new RenvolorLeftoversCommand(memory[..length]) { Action = byte.Parse(parts[0]), Id = parts.ElementAtOrDefault(1) ?? string.Empty };
                return length;
            }),
            "mountchain" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':', 2);
                var length = RenvolorMountChainCommand.GetRequiredSize(parts.ElementAtOrDefault(1) ?? string.Empty);
                _ = new RenvolorMountChainCommand(memory[..length]) { Action = byte.Parse(parts[0]), Id = parts.ElementAtOrDefault(1) ?? string.Empty };
                return length;
            }),
            "ranking" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':', 2);
                var length = RenvolorRankingCommandRef.GetRequiredSize(parts.ElementAtOrDefault(1) ?? string.Empty);
                _ = new RenvolorRankingCommandRef(memory.Span[..length]) { Action = byte.Parse(parts[0]), Payload = parts.ElementAtOrDefault(1) ?? string.Empty };
                return length;
            }),
            "muun" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':');
                _ = new RenvolorMuunCommand(memory[..RenvolorMuunCommand.Length]) { Action = byte.Parse(parts[0]), Slot = parts.Length > 1 ? byte.Parse(parts[1]) : (byte)0 };
                return RenvolorMuunCommand.Length;
            }),
            "pentagram" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':').Select(uint.Parse).Concat([0u, 0u, 0u]).ToArray();
                _ = new RenvolorPentagramCommand(memory[..RenvolorPentagramCommand.Length])
                {
                    Action = (byte)parts[0], Slot = (byte)parts[1], Index = (byte)parts[2], Terms = parts[3],
                };
                return RenvolorPentagramCommand.Length;
            }),
            // The cash shop (F2 80 open or close, F2 81 buy) and the escrow command (F5 4C): cashshop:<open|close|buy>[:<package>], escrow:<action>[:<payload>].
            "cashshop" when argument.StartsWith("buy:", StringComparison.Ordinal) => this.SendAsync(memory =>
            {
                _ = new CashShopBuyRequestRef(memory.Span[..CashShopBuyRequestRef.Length]) { PackageNumber = int.Parse(argument[4..]) };
                return CashShopBuyRequestRef.Length;
            }),
            "cashshop" => this.SendAsync(memory => { _ = new CashShopOpenRequestRef(memory.Span[..CashShopOpenRequestRef.Length]) { Open = argument != "close" }; return CashShopOpenRequestRef.Length; }),
            "escrow" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':', 2);
                var length = RenvolorEscrowCommandRef.GetRequiredSize(parts.ElementAtOrDefault(1) ?? string.Empty);
                _ = new RenvolorEscrowCommandRef(memory.Span[..length]) { Action = byte.Parse(parts[0]), Payload = parts.ElementAtOrDefault(1) ?? string.Empty };
                return length;
            }),
            "itemstack" => this.SendAsync(memory => WriteItemStack(memory.Span, argument.Split(':'))),
            "bugreport" => this.SendAsync(memory => WriteBugReport(memory.Span, argument.Split(':', 3))),
            "giftbox" => this.SendAsync(memory => WriteGiftBox(memory.Span, ++this._requestId, argument.Split(':'))),
            "vip" => this.SendAsync(memory => WriteVip(memory.Span, ++this._requestId, argument.Split(':'))),
            "whisper" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':', 2);
                var length = WhisperMessageRef.GetRequiredSize(parts[1]);
                _ = new WhisperMessageRef(memory.Span[..length]) { Receiver = parts[0], Message = parts[1] };
                return length;
            }),
            "pin" => this.SendAsync(memory =>
            {
                _ = new RenvolorAccountSafetyActionRef(memory.Span[..RenvolorAccountSafetyActionRef.Length])
                {
                    Action = RenvolorAccountSafetyAction.RenvolorAccountSafetyActionType.EnterPin, Vault = true, Pin = ushort.Parse(argument),
                };
                return RenvolorAccountSafetyActionRef.Length;
            }),
            "duelchannel" => this.SendAsync(memory => { _ = new DuelChannelJoinRequestRef(memory.Span[..DuelChannelJoinRequestRef.Length]) { ChannelId = byte.Parse(argument) }; return DuelChannelJoinRequestRef.Length; }),
            "duelquit" => this.SendAsync(memory => { _ = new DuelChannelQuitRequestRef(memory.Span[..DuelChannelQuitRequestRef.Length]) { ChannelId = byte.Parse(argument) }; return DuelChannelQuitRequestRef.Length; }),
            "arena" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':', 2);
                _ = new RenvolorArenaTravelRequestRef(memory.Span[..RenvolorArenaTravelRequestRef.Length]) { Action = byte.Parse(parts[0]), Index = byte.Parse(parts[1]) };
                return RenvolorArenaTravelRequestRef.Length;
            }),

            // The duel request and response of 001 (AA 01, AA 02), by the other player's name: duel:<name>, duelresponse:<name>:<0|1>;
            // the duel stop (AA 03): duelstop.
            "duel" => this.SendAsync(memory => { _ = new DuelStartRequestRef(memory.Span[..DuelStartRequestRef.Length]) { PlayerName = argument }; return DuelStartRequestRef.Length; }),
            "duelresponse" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':', 2);
                _ = new DuelStartResponseRef(memory.Span[..DuelStartResponseRef.Length]) { PlayerName = parts[0], Response = parts[1] == "1" };
                return DuelStartResponseRef.Length;
            }),
            "duelstop" => this.SendAsync(memory => { _ = new DuelStopRequestRef(memory.Span[..DuelStopRequestRef.Length]); return DuelStopRequestRef.Length; }),

            // The guild requests (F2 50 and on), by a name: guildcreate:<guild name>, guildjoin:<guild master>,
            // guildanswer:<name>:<0|1>, alliance:<guild master>, allianceanswer:<guild master>:<0|1>.
            "guildcreate" or "guildjoin" or "guildanswer" or "alliance" or "allianceanswer" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':', 2);
                var subCode = kind.ToLowerInvariant() switch
                {
                    "guildjoin" => GuildRequestRef.JoinSubCode,
                    "guildanswer" => GuildRequestRef.JoinAnswerSubCode,
                    "alliance" => GuildRequestRef.AllianceSubCode,
                    "allianceanswer" => GuildRequestRef.AllianceAnswerSubCode,
                    _ => GuildRequestRef.CreateSubCode,
                };
                _ = new GuildRequestRef(memory.Span[..GuildRequestRef.Length], subCode) { Name = parts[0], Accepted = parts.ElementAtOrDefault(1) == "1" };
                return GuildRequestRef.Length;
            }),
            // 001's character rename (C1 F3 16): rename:<old name>:<new name>; the vault's PIN (F2 A0, A1, A2):
            // vaultpin:<PIN>:<account password>, vaultpinremove:<account password>, vaultunlock:<PIN>.
            "rename" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':', 2);
                _ = new CharacterRenameRequest(memory[..CharacterRenameRequest.Length]) { OldName = parts[0], NewName = parts[1] };
                return CharacterRenameRequest.Length;
            }),
            "vaultpin" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':', 2);
                var length = VaultPinSetRequestRef.GetRequiredSize(parts[1]);
                _ = new VaultPinSetRequestRef(memory.Span[..length]) { Pin = parts[0], Password = parts[1] };
                return length;
            }),
            "vaultpinremove" => this.SendAsync(memory =>
            {
                var length = VaultPinRemoveRequestRef.GetRequiredSize(argument);
                _ = new VaultPinRemoveRequestRef(memory.Span[..length]) { Password = argument };
                return length;
            }),
            "vaultunlock" => this.SendAsync(memory => { _ = new VaultUnlockRequestRef(memory.Span[..VaultUnlockRequestRef.Length]) { Pin = argument }; return VaultUnlockRequestRef.Length; }),
            // The trade and the personal store (F2 90 to 97): trade:<name>, tradeanswer:<name>:<0|1>, tradeitem:<inventory slot>,
            // trademoney:<amount>, tradeconfirm, tradecancel, store:<open|close>, storeview:<name>, storebuy:<name>:<store slot>.
            "trade" or "tradeanswer" or "tradeitem" or "trademoney" or "tradeconfirm" or "tradecancel" or "store" or "storeview" or "storebuy" => this.SendAsync(memory =>
            {
                var parts = argument.Split(':');
                var (subCode, value, amount, name) = kind.ToLowerInvariant() switch
                {
                    "trade" => (TradeAndStoreRequestRef.TradeRequest, 0, 0u, argument),
                    "tradeanswer" => (TradeAndStoreRequestRef.TradeResponse, int.Parse(parts[1]), 0u, parts[0]),
                    "tradeitem" => (TradeAndStoreRequestRef.TradeItem, int.Parse(argument), 0u, string.Empty),
                    "trademoney" => (TradeAndStoreRequestRef.TradeMoney, 0, uint.Parse(argument), string.Empty),
                    "tradeconfirm" => (TradeAndStoreRequestRef.TradeButton, 1, 0u, string.Empty),
                    "tradecancel" => (TradeAndStoreRequestRef.TradeButton, 0, 0u, string.Empty),
                    "store" => (TradeAndStoreRequestRef.StoreOpen, argument == "open" ? 1 : 0, 0u, string.Empty),
                    "storeview" => (TradeAndStoreRequestRef.StoreView, 0, 0u, argument),
                    _ => (TradeAndStoreRequestRef.StoreBuy, int.Parse(parts[1]), 0u, parts[0]),
                };
                _ = new TradeAndStoreRequestRef(memory.Span[..TradeAndStoreRequestRef.Length], subCode) { Value = (byte)value, Amount = amount, PlayerName = name };
                return TradeAndStoreRequestRef.Length;
            }),

            _ => this.RequestFeatureAsync(step),
        };
    }

    /// <summary>
    /// Describes a packet of the game server: a state's JSON, a server message, a chat line, the character list, a creation's
    /// result, the entered world or the Kanturu state; else its bytes.
    /// </summary>
    public static string Describe(byte[] packet)
    {
        var span = packet.AsSpan();
        return packet switch
        {
            [0xC2, _, _, 0xF2, 0x0D, ..] => $"Message ({span[5]}): {((ServerMessageRef)span).Message}",
            [0xC2, _, _, 0xF2, 0x01, ..] when packet.Length >= ChatLineRef.GetRequiredSize(string.Empty)
                => $"Chat ({span[5]}) {((ChatLineRef)span).Sender}: {((ChatLineRef)span).Message}",
            [0xC2, _, _, 0xF3, 0x00, ..] => "Characters: " + ((CharacterListRef)span).Json,
            [0xC2, _, _, 0xF5, 0x01, ..] when packet.Length >= AvailableChatCommandRef.GetRequiredSize(0)
                => $"Chat command {((AvailableChatCommandRef)span).Command}: {((AvailableChatCommandRef)span).Description}",
            [0xC1, _, 0xF5, 0x03, ..] when packet.Length >= DiscordIntegrationInfoRef.Length
                => $"Discord: linked {((DiscordIntegrationInfoRef)span).IsAccountLinked}, invitation '{((DiscordIntegrationInfoRef)span).InviteUrl}'",
            [0xC1, _, 0xF3, 0x01, ..] when packet.Length >= CharacterCreateResultRef.Length
                => $"Character {((CharacterCreateResultRef)span).Name} created: {((CharacterCreateResultRef)span).Success}",
            [0xC1, _, 0xF3, 0x16, ..] when packet.Length >= CharacterRenameResultRef.Length
                => $"Character {((CharacterRenameResultRef)span).OldName} renamed to {((CharacterRenameResultRef)span).NewName}: result {((CharacterRenameResultRef)span).Result}",
            [0xC1, _, 0x9A, ..] when packet.Length >= BloodCastleEnterResult.Length => $"Blood Castle enter result: {((BloodCastleEnterResult)packet.AsMemory()).Result}",
            [0xC1, _, 0x9B, ..] when packet.Length >= BloodCastleState.Length
                => $"Mini game state {((BloodCastleState)packet.AsMemory()).State}: {((BloodCastleState)packet.AsMemory()).RemainSecond} s left, {((BloodCastleState)packet.AsMemory()).CurMonster}/{((BloodCastleState)packet.AsMemory()).MaxMonster} killed",
            [0xC1, _, 0xD2, _, ..] => $"Cash shop answer D2 {span[3]:X2}",
            [0xC1, _, 0xAF, 0x01, ..] when packet.Length >= ChaosCastleEnterResultRef.Length => $"Chaos Castle enter result: {((ChaosCastleEnterResultRef)span).Result}",
            [0xC1, _, 0xD1, 0x00, ..] when packet.Length >= KanturuRefineryStateRef.Length
                => $"Kanturu state {((KanturuRefineryStateRef)span).State}, detail {((KanturuRefineryStateRef)span).DetailState}",
            [0xC1, _, 0xF3, 0x03, ..] when packet.Length >= EnteredWorldRef.Length
                => $"{((EnteredWorldRef)span).Name} entered the world: map {((EnteredWorldRef)span).Map} at {((EnteredWorldRef)span).X},{((EnteredWorldRef)span).Y}",
            [0xC2, _, _, 0xF5, 0x26, ..] when packet.Length >= RenvolorVipStateRef.GetRequiredSize(0)
                => $"VIP state (request {((RenvolorVipStateRef)span).RequestId}): {((RenvolorVipStateRef)span).Json}",
            [0xC2, _, _, 0xF5, 0x28, ..] when packet.Length >= RenvolorGiftBoxStateRef.GetRequiredSize(0)
                => $"Gift box state (request {((RenvolorGiftBoxStateRef)span).RequestId}): {((RenvolorGiftBoxStateRef)span).Json}",
            _ when StateJson(packet) is { } json => $"State {packet[packet[0] is 0xC2 or 0xC4 ? 4 : 3]:X2}: {json}",
            _ => "Packet: " + Convert.ToHexString(packet),
        };
    }

    /// <summary>
    /// Reads the JSON of a RENVOLOR state packet (code F5), or null if the packet is none.
    /// </summary>
    public static string? StateJson(byte[] packet)
    {
        var start = packet switch
        {
            [0xC1 or 0xC3, _, 0xF5, ..] => 4,
            [0xC2 or 0xC4, _, _, 0xF5, ..] => 5,
            _ => -1,
        };
        if (start < 0 || start > packet.Length)
        {
            return null;
        }

        var end = Array.IndexOf(packet, (byte)0, start);
        return Encoding.UTF8.GetString(packet, start, (end < 0 ? packet.Length : end) - start);
    }

    /// <inheritdoc />
    public ValueTask DisposeAsync() => this._connection.DisposeAsync();

    private static int WriteConnectServerRequest(Span<byte> span, byte subCode, ushort? serverId)
    {
        var length = serverId is null ? 4 : 6;
        span[0] = 0xC1;
        span[1] = (byte)length;
        span[2] = 0xF4;
        span[3] = subCode;
        if (serverId is { } id)
        {
            BinaryPrimitives.WriteUInt16LittleEndian(span[4..], id);
        }

        return length;
    }

    /// <summary>Item stack: <c>split:&lt;inventory|vault&gt;:&lt;slot&gt;:&lt;count&gt;</c> (action 0), <c>unlock:&lt;kind&gt;</c> (1), else the state (2).</summary>
    private static int WriteItemStack(Span<byte> span, string[] parts)
    {
        var (action, kind) = parts[0] switch { "split" => (0, string.Empty), "unlock" => (1, parts[1]), _ => (2, string.Empty) };
        var length = RenvolorItemStackCommandRef.GetRequiredSize(kind);
        var command = new RenvolorItemStackCommandRef(span[..length]) { Action = (byte)action, Kind = kind };
        if (action == 0)
        {
            (command.Storage, command.Slot, command.Count) = (parts[1] == "vault" ? (byte)1 : (byte)0, byte.Parse(parts[2]), byte.Parse(parts[3]));
        }

        return length;
    }

    /// <summary>Bug report: <c>submit:&lt;category&gt;:&lt;text&gt;</c> (action 0), else the state (1).</summary>
    private static int WriteBugReport(Span<byte> span, string[] parts)
    {
        var json = parts[0] == "submit" ? JsonSerializer.Serialize(new { category = parts[1], text = parts[2] }) : "{}";
        var length = RenvolorBugReportCommandRef.GetRequiredSize(json);
        _ = new RenvolorBugReportCommandRef(span[..length]) { Action = parts[0] == "submit" ? (byte)0 : (byte)1, Json = json };
        return length;
    }

    /// <summary>Gift box: <c>collect:&lt;letter id&gt;:&lt;character id&gt;</c>, else the state (<c>state[:&lt;offset&gt;]</c>).</summary>
    private static int WriteGiftBox(Span<byte> span, uint requestId, string[] parts)
    {
        var json = parts[0] == "collect"
            ? JsonSerializer.Serialize(new { action = "collect", letterId = Guid.Parse(parts[1]), characterId = Guid.Parse(parts[2]) })
            : JsonSerializer.Serialize(new { action = "state", offset = parts.Length > 1 ? int.Parse(parts[1]) : 0 });
        var length = RenvolorGiftBoxRequestRef.GetRequiredSize(json);
        _ = new RenvolorGiftBoxRequestRef(span[..length]) { RequestId = requestId, Json = json };
        return length;
    }

    /// <summary>VIP: <c>purchase:&lt;level id&gt;:&lt;days&gt;:&lt;offer token&gt;</c>, <c>daily</c>, else the state.</summary>
    private static int WriteVip(Span<byte> span, uint requestId, string[] parts)
    {
        var json = parts[0] switch
        {
            "purchase" => JsonSerializer.Serialize(new { action = "purchase", operationId = Guid.NewGuid(), levelId = int.Parse(parts[1]), days = int.Parse(parts[2]), offerToken = parts[3] }),
            "daily" => """{"action":"daily"}""",
            _ => """{"action":"state"}""",
        };
        var length = RenvolorVipRequestRef.GetRequiredSize(json);
        _ = new RenvolorVipRequestRef(span[..length]) { RequestId = requestId, Json = json };
        return length;
    }

    private static byte StorageNumber(string storage) => (byte)Array.IndexOf(["inventory", "chaos", "vault", "store"], storage);

    private ValueTask SendAsync(Func<Memory<byte>, int> write)
        => this._connection.SendAsync(() =>
        {
            var memory = this._connection.Output.GetMemory(256);
            memory.Span[..256].Clear();
            return write(memory);
        });

    private async Task<byte[]> ReceiveAsync(Func<byte[], bool> wanted, TimeSpan timeout)
    {
        while (await this.ReceiveAsync(timeout).ConfigureAwait(false) is { } packet)
        {
            if (wanted(packet))
            {
                return packet;
            }
        }

        throw new IOException("The server closed the connection before it answered.");
    }
}
