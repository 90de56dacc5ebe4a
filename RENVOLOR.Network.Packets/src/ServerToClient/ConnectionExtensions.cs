/*
 * Extension methods on a possibly null IConnection that each build one server-to-client packet and
 * hand it to the connection to send. Each method first returns at once when the connection is
 * null. Otherwise it passes SendAsync a synchronous callback that reserves bytes in
 * connection.Output, wraps them in the matching packet Ref struct, writes the caller's values into
 * its fields and returns the length read back from the packet header. Fixed-size packets get their
 * size from the struct's static Length, while packets carrying a json string ask
 * GetRequiredSize(json), so the reserved space depends on the text. Every send is awaited with
 * ConfigureAwait(false).
 */
using System;
using System.Threading.Tasks;
using RENVOLOR.Network;

namespace RENVOLOR.Network.Packets.ServerToClient;

public static partial class ConnectionExtensions
{
    /// <summary>
    /// Sends the Count field as a uint. With a null connection the returned ValueTask is already
    /// complete and nothing is reserved or written, so callers need no null check of their own.
    /// </summary>
    public static async ValueTask SendLuckyCoinCountAsync(this IConnection? connection, uint count)
    {
        if (connection is null)
        {
            return;
        }

        // The buffer work sits inside this synchronous callback because a Span<byte> cannot be
        // held across an await in an async method. The callback captures connection and count, and
        // its int result is the size it reports to SendAsync.
        await connection.SendAsync(() =>
        {
            // The static Length is the fixed packet size. The same value is both requested from
            // GetSpan and used as the slice bound, so the two always agree.
            var length = LuckyCoinCountRef.Length;
            // Whatever GetSpan returns is cut to exactly length bytes with [..length], so the Ref
            // struct is built over a span of precisely the packet's size.
            var out1 = new LuckyCoinCountRef(connection.Output.GetSpan(length)[..length]);
            // For example, a call with count 7 stores 7 in the Count field of the reserved bytes.
            out1.Count = count;
            // The reported size is read from the header the struct holds, not taken from the local
            // length, so SendAsync receives the size the packet itself declares.
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Same pattern as the single-field sends, with two values: a byte result and a uint count,
    /// each written into its own field before the header length is read.
    /// </summary>
    public static async ValueTask SendLuckyCoinRegistrationResultAsync(this IConnection? connection, byte result, uint count)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = LuckyCoinRegistrationResultRef.Length;
            // As in every method here, the span is requested and sliced before any field is set,
            // because the setters write into that slice.
            var out1 = new LuckyCoinRegistrationResultRef(connection.Output.GetSpan(length)[..length]);
            out1.Result = result;
            out1.Count = count;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Carries only the byte result. A null connection again means an immediate return with no
    /// buffer reserved.
    /// </summary>
    public static async ValueTask SendLuckyCoinExchangeResultAsync(this IConnection? connection, byte result)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = LuckyCoinExchangeResultRef.Length;
            var out1 = new LuckyCoinExchangeResultRef(connection.Output.GetSpan(length)[..length]);
            out1.Result = result;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Writes the slot byte and the result byte into a fixed-size InventoryItemEquipResultRef
    /// packet.
    /// </summary>
    public static async ValueTask SendInventoryItemEquipResultAsync(this IConnection? connection, byte inventorySlot, byte result)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = InventoryItemEquipResultRef.Length;
            var out1 = new InventoryItemEquipResultRef(connection.Output.GetSpan(length)[..length]);
            out1.InventorySlot = inventorySlot;
            out1.Result = result;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Both bytes are copied unchanged into the State and DetailState fields; no range check
    /// happens here, so any byte value 0 to 255 goes out as given.
    /// </summary>
    public static async ValueTask SendKanturuRefineryStateAsync(this IConnection? connection, byte state, byte detailState)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = KanturuRefineryStateRef.Length;
            var out1 = new KanturuRefineryStateRef(connection.Output.GetSpan(length)[..length]);
            out1.State = state;
            out1.DetailState = detailState;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Takes no values besides the connection, so the packet holds only what the
    /// CashShopSendCashGiftResultRef constructor writes over the slice.
    /// </summary>
    public static async ValueTask SendCashShopSendCashGiftResultAsync(this IConnection? connection)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = CashShopSendCashGiftResultRef.Length;
            var out1 = new CashShopSendCashGiftResultRef(connection.Output.GetSpan(length)[..length]);
            // No field is assigned before the header length is read, so the reported size depends
            // only on the struct's constructor and its static Length.
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Field-less like the cash gift result: only the connection is needed, and the packet content
    /// comes from the Ref struct's constructor.
    /// </summary>
    public static async ValueTask SendCashShopBuyPossibilityResultAsync(this IConnection? connection)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = CashShopBuyPossibilityResultRef.Length;
            var out1 = new CashShopBuyPossibilityResultRef(connection.Output.GetSpan(length)[..length]);
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Another field-less send; the caller supplies nothing but the connection.
    /// </summary>
    public static async ValueTask SendCashShopItemLeftCountAsync(this IConnection? connection)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = CashShopItemLeftCountRef.Length;
            var out1 = new CashShopItemLeftCountRef(connection.Output.GetSpan(length)[..length]);
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Field-less send over a PeriodItemListCountRef slice; despite the name no count value is
    /// passed or written.
    /// </summary>
    public static async ValueTask SendPeriodItemListCountAsync(this IConnection? connection)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = PeriodItemListCountRef.Length;
            var out1 = new PeriodItemListCountRef(connection.Output.GetSpan(length)[..length]);
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// The ushort slot and the uint expirationDate are stored as given; this method neither
    /// converts nor checks the expiration value.
    /// </summary>
    public static async ValueTask SendPeriodItemInfoAsync(this IConnection? connection, ushort itemSlot, uint expirationDate)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = PeriodItemInfoRef.Length;
            var out1 = new PeriodItemInfoRef(connection.Output.GetSpan(length)[..length]);
            out1.ItemSlot = itemSlot;
            out1.ExpirationDate = expirationDate;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Unlike the period item list count above, this count is a ushort that the caller passes in
    /// and that is written into the Count field.
    /// </summary>
    public static async ValueTask SendCashShopEventItemListCountAsync(this IConnection? connection, ushort count)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = CashShopEventItemListCountRef.Length;
            var out1 = new CashShopEventItemListCountRef(connection.Output.GetSpan(length)[..length]);
            out1.Count = count;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Field-less send; the list packet gets no entries from this method, only what the constructor
    /// writes.
    /// </summary>
    public static async ValueTask SendCashShopEventItemListAsync(this IConnection? connection)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = CashShopEventItemListRef.Length;
            var out1 = new CashShopEventItemListRef(connection.Output.GetSpan(length)[..length]);
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Writes the type and result bytes, in that order, before the header length is read.
    /// </summary>
    public static async ValueTask SendGuildRoleAssignResponseAsync(this IConnection? connection, byte type, byte result)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = GuildRoleAssignResponseRef.Length;
            var out1 = new GuildRoleAssignResponseRef(connection.Output.GetSpan(length)[..length]);
            out1.Type = type;
            out1.Result = result;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// The question string may be null. What ends up in the packet for null, or for a string longer
    /// than the field, is decided by the Question setter, because the packet size comes from the
    /// static Length and not from the text.
    /// </summary>
    public static async ValueTask SendAccountPasswordQuestionAsync(this IConnection? connection, byte result, string? question)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = AccountPasswordQuestionRef.Length;
            var out1 = new AccountPasswordQuestionRef(connection.Output.GetSpan(length)[..length]);
            out1.Result = result;
            // Unlike the json sends further down, the reserved space here does not depend on
            // question, so a long question cannot enlarge the packet.
            out1.Question = question;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Same shape as the question packet: a result byte plus a nullable string written into a
    /// fixed-size packet.
    /// </summary>
    public static async ValueTask SendAccountPasswordAnswerResultAsync(this IConnection? connection, byte result, string? text)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = AccountPasswordAnswerResultRef.Length;
            var out1 = new AccountPasswordAnswerResultRef(connection.Output.GetSpan(length)[..length]);
            out1.Result = result;
            out1.Text = text;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Single result byte in a fixed-size packet.
    /// </summary>
    public static async ValueTask SendAccountPasswordChangeResultAsync(this IConnection? connection, byte result)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = AccountPasswordChangeResultRef.Length;
            var out1 = new AccountPasswordChangeResultRef(connection.Output.GetSpan(length)[..length]);
            out1.Result = result;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Result and Value are two independent bytes, each copied unchanged.
    /// </summary>
    public static async ValueTask SendGameServerChannelResultAsync(this IConnection? connection, byte result, byte value)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = GameServerChannelResultRef.Length;
            var out1 = new GameServerChannelResultRef(connection.Output.GetSpan(length)[..length]);
            out1.Result = result;
            out1.Value = value;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// The appearance bytes arrive as Memory&lt;byte&gt; and not as Span&lt;byte&gt; because an
    /// async method cannot take a by-ref-like parameter; the span is only taken inside the
    /// synchronous callback.
    /// </summary>
    public static async ValueTask SendPlayerEquipmentAsync(this IConnection? connection, ushort playerId, Memory<byte> appearance)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = PlayerEquipmentRef.Length;
            var out1 = new PlayerEquipmentRef(connection.Output.GetSpan(length)[..length]);
            out1.PlayerId = playerId;
            // Span.CopyTo throws an ArgumentException when appearance is longer than
            // out1.Appearance. A shorter source fills only the leading bytes, so with 10 source
            // bytes only the first 10 of the Appearance field are written here.
            appearance.Span.CopyTo(out1.Appearance);
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Both names may be null and are written into a fixed-size packet, followed by the result
    /// byte.
    /// </summary>
    public static async ValueTask SendCharacterRenameResultAsync(this IConnection? connection, string? oldName, string? newName, byte result)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = CharacterRenameResultRef.Length;
            var out1 = new CharacterRenameResultRef(connection.Output.GetSpan(length)[..length]);
            out1.OldName = oldName;
            out1.NewName = newName;
            out1.Result = result;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Two team names with their ushort scores plus a type byte, all going into one fixed-size
    /// packet; the method does not check the names or scores.
    /// </summary>
    public static async ValueTask SendSoccerMatchResultAsync(this IConnection? connection, byte type, string? team1Name, ushort team1Score, string? team2Name, ushort team2Score)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = SoccerMatchResultRef.Length;
            var out1 = new SoccerMatchResultRef(connection.Output.GetSpan(length)[..length]);
            // Each team's name and score are set as a pair, team 1 first, before the header length
            // is read.
            out1.Type = type;
            out1.Team1Name = team1Name;
            out1.Team1Score = team1Score;
            out1.Team2Name = team2Name;
            out1.Team2Score = team2Score;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Field-less send; only the connection is needed.
    /// </summary>
    public static async ValueTask SendSoccerGoalAsync(this IConnection? connection)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = SoccerGoalRef.Length;
            var out1 = new SoccerGoalRef(connection.Output.GetSpan(length)[..length]);
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Single result byte in a fixed-size packet.
    /// </summary>
    public static async ValueTask SendQuestEventLimitResultAsync(this IConnection? connection, byte result)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = QuestEventLimitResultRef.Length;
            var out1 = new QuestEventLimitResultRef(connection.Output.GetSpan(length)[..length]);
            out1.Result = result;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// The uint quest index is written as given.
    /// </summary>
    public static async ValueTask SendQuestStartedByItemAsync(this IConnection? connection, uint questIndex)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = QuestStartedByItemRef.Length;
            var out1 = new QuestStartedByItemRef(connection.Output.GetSpan(length)[..length]);
            out1.QuestIndex = questIndex;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Field-less send whose content comes entirely from the ActiveQuestListReadyRef constructor.
    /// </summary>
    public static async ValueTask SendActiveQuestListReadyAsync(this IConnection? connection)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = ActiveQuestListReadyRef.Length;
            var out1 = new ActiveQuestListReadyRef(connection.Output.GetSpan(length)[..length]);
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// First of the json-carrying sends. Here the packet size follows the string instead of a
    /// static Length, so each call may reserve a different amount.
    /// </summary>
    public static async ValueTask SendRenvolorPentagramStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            // GetRequiredSize measures json before anything is reserved, so the requested span and
            // the slice bound both match the text that Json is given two lines later.
            var length = RenvolorPentagramStateRef.GetRequiredSize(json);
            var out1 = new RenvolorPentagramStateRef(connection.Output.GetSpan(length)[..length]);
            // Json must be set to the same string that was measured; a different string would not
            // match the size that was reserved.
            out1.Json = json;
            // For these variable-size packets the header length is what tells SendAsync how many
            // bytes this particular json took.
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Mixes three field types: a ushort target id, a uint damage and an element byte, all in a
    /// fixed-size packet, so no measuring step is needed.
    /// </summary>
    public static async ValueTask SendRenvolorElementalHitAsync(this IConnection? connection, ushort targetId, uint damage, byte element)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorElementalHitRef.Length;
            var out1 = new RenvolorElementalHitRef(connection.Output.GetSpan(length)[..length]);
            out1.TargetId = targetId;
            out1.Damage = damage;
            out1.Element = element;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send; same measure, reserve and fill order as the pentagram state.
    /// </summary>
    public static async ValueTask SendRenvolorJewelBankStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorJewelBankStateRef.GetRequiredSize(json);
            var out1 = new RenvolorJewelBankStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send. A null json is passed to GetRequiredSize and to the Json setter
    /// unchanged, so how null is sized and stored is up to those members.
    /// </summary>
    public static async ValueTask SendRenvolorMuunStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorMuunStateRef.GetRequiredSize(json);
            var out1 = new RenvolorMuunStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send following the same three steps: measure, reserve and slice, then set
    /// Json.
    /// </summary>
    public static async ValueTask SendRenvolorCatchupCapStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorCatchupCapStateRef.GetRequiredSize(json);
            var out1 = new RenvolorCatchupCapStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send; the slice length comes from GetRequiredSize(json) and not from a
    /// fixed constant.
    /// </summary>
    public static async ValueTask SendRenvolorSeasonNineClientStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorSeasonNineClientStateRef.GetRequiredSize(json);
            var out1 = new RenvolorSeasonNineClientStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send with the same ordering rule: measure first, then assign the same
    /// string.
    /// </summary>
    public static async ValueTask SendRenvolorSeasonPlanStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorSeasonPlanStateRef.GetRequiredSize(json);
            var out1 = new RenvolorSeasonPlanStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send; nothing besides the json string goes into the packet.
    /// </summary>
    public static async ValueTask SendRenvolorLeftoversStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorLeftoversStateRef.GetRequiredSize(json);
            var out1 = new RenvolorLeftoversStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send over a RenvolorMountChainStateRef slice.
    /// </summary>
    public static async ValueTask SendRenvolorMountChainStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorMountChainStateRef.GetRequiredSize(json);
            var out1 = new RenvolorMountChainStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send; the header length it returns depends on the text.
    /// </summary>
    public static async ValueTask SendRenvolorPartyOptionsStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorPartyOptionsStateRef.GetRequiredSize(json);
            var out1 = new RenvolorPartyOptionsStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send; ranking content arrives already serialized, and this method only
    /// copies it into the packet.
    /// </summary>
    public static async ValueTask SendRenvolorRankingStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorRankingStateRef.GetRequiredSize(json);
            var out1 = new RenvolorRankingStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send over a RenvolorCustomRanksStateRef slice.
    /// </summary>
    public static async ValueTask SendRenvolorCustomRanksStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorCustomRanksStateRef.GetRequiredSize(json);
            var out1 = new RenvolorCustomRanksStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send; as elsewhere, a null connection skips even the size measurement.
    /// </summary>
    public static async ValueTask SendRenvolorTeleportNpcStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorTeleportNpcStateRef.GetRequiredSize(json);
            var out1 = new RenvolorTeleportNpcStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send with no extra fields.
    /// </summary>
    public static async ValueTask SendRenvolorEscrowStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorEscrowStateRef.GetRequiredSize(json);
            var out1 = new RenvolorEscrowStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send over a RenvolorVaultPageStateRef slice.
    /// </summary>
    public static async ValueTask SendRenvolorVaultPageStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorVaultPageStateRef.GetRequiredSize(json);
            var out1 = new RenvolorVaultPageStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send; the policy text is copied as given, with no parsing here.
    /// </summary>
    public static async ValueTask SendRenvolorUltimateAutoPlayPolicyAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorUltimateAutoPlayPolicyRef.GetRequiredSize(json);
            var out1 = new RenvolorUltimateAutoPlayPolicyRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send over a RenvolorBugReportStateRef slice.
    /// </summary>
    public static async ValueTask SendRenvolorBugReportStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorBugReportStateRef.GetRequiredSize(json);
            var out1 = new RenvolorBugReportStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send over a RenvolorArenaTravelStateRef slice.
    /// </summary>
    public static async ValueTask SendRenvolorArenaTravelStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorArenaTravelStateRef.GetRequiredSize(json);
            var out1 = new RenvolorArenaTravelStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send over a RenvolorItemStackStateRef slice.
    /// </summary>
    public static async ValueTask SendRenvolorItemStackStateAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorItemStackStateRef.GetRequiredSize(json);
            var out1 = new RenvolorItemStackStateRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Besides the json this packet carries a uint requestId, yet its size is still measured from
    /// json alone, so the id does not change how much space is reserved.
    /// </summary>
    public static async ValueTask SendRenvolorVipStateAsync(this IConnection? connection, uint requestId, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorVipStateRef.GetRequiredSize(json);
            var out1 = new RenvolorVipStateRef(connection.Output.GetSpan(length)[..length]);
            // The requestId is written before Json; both go into the same slice sized by
            // GetRequiredSize(json).
            out1.RequestId = requestId;
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Same shape as the VIP state: a caller-supplied requestId stored next to a variable-size json
    /// payload.
    /// </summary>
    public static async ValueTask SendRenvolorGiftBoxStateAsync(this IConnection? connection, uint requestId, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorGiftBoxStateRef.GetRequiredSize(json);
            var out1 = new RenvolorGiftBoxStateRef(connection.Output.GetSpan(length)[..length]);
            out1.RequestId = requestId;
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send; the notice text is passed through unchanged.
    /// </summary>
    public static async ValueTask SendRenvolorBanNoticeAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorBanNoticeRef.GetRequiredSize(json);
            var out1 = new RenvolorBanNoticeRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Variable-size json send over a RenvolorNewsNoticeRef slice, again measuring json before
    /// reserving and returning the header length afterwards.
    /// </summary>
    public static async ValueTask SendRenvolorNewsNoticeAsync(this IConnection? connection, string? json)
    {
        if (connection is null)
        {
            return;
        }

        await connection.SendAsync(() =>
        {
            var length = RenvolorNewsNoticeRef.GetRequiredSize(json);
            var out1 = new RenvolorNewsNoticeRef(connection.Output.GetSpan(length)[..length]);
            out1.Json = json;
            return out1.Header.Length;
        }).ConfigureAwait(false);
    }
}
