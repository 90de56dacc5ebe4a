using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Text.Json;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.GameLogic.PlugIns.ItemMarket;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;

namespace RENVOLOR.GameLogic.PlugIns.Escrow;

/// <summary>
/// Escrow contracts in the game: the window with the contracts a player sees and what he is owed,
/// the seller's create, which takes the goods out of his bag, the buyer's accept, which pays the price
/// and queues the goods, and the hand-over of what is owed to a player in the game. The state lives in
/// the <see cref="EscrowStore"/> shared with the website.
/// </summary>
[PlugIn]
[Display(Name = "RENVOLOR Escrow Contracts", Description = "Escrow contracts between players: goods held until the buyer pays (OFF by default).")]
[Guid("8D3F5A27-6B41-4C9E-A2D8-5E7B1C04F396")]
public sealed class EscrowContractsPlugIn : IPlayerStateChangedPlugIn, ISupportCustomConfiguration<EscrowConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    /// <summary>The action which opens the window; its text pre-fills the buyer.</summary>
    public const byte OpenAction = 0;

    /// <summary>The action which accepts a contract.</summary>
    public const byte AcceptAction = 1;

    /// <summary>The action which accepts a contract whose value asks for a confirmation.</summary>
    public const byte ConfirmedAcceptAction = 2;

    /// <summary>The action which cancels an own contract.</summary>
    public const byte CancelAction = 3;

    /// <summary>The action which creates a contract; its text is the JSON of an <see cref="EscrowCreateRequest"/>.</summary>
    public const byte CreateAction = 4;

    private (EscrowConfiguration Configuration, EscrowEngine Engine)? _engine;

    /// <summary>Gets or sets the <see cref="EscrowConfiguration"/>.</summary>
    public EscrowConfiguration? Configuration { get; set; }

    /// <summary>Gets the active escrow plug-in of a game context, when one is present.</summary>
    /// <param name="gameContext">The game context whose plug-ins are examined.</param>
    /// <returns>The active plug-in, or null.</returns>
    public static EscrowContractsPlugIn? Get(IGameContext gameContext)
        => gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<EscrowContractsPlugIn>().FirstOrDefault();

    /// <summary>
    /// Refuses an item the player got through escrow while its trade cooldown runs, and tells him until when.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="item">The item he wants to trade on.</param>
    /// <returns>True, when the item is refused.</returns>
    public static async ValueTask<bool> RefuseCooldownItemAsync(Player player, Item item)
    {
        if (Get(player.GameContext) is not { } plugIn || player.Account?.LoginName is not { } login || item.Definition is not { } definition)
        {
            return false;
        }

        var until = plugIn.GetEngine().GetItemTradeLockUntil(login, definition.Group, (short)definition.Number, item.Level, DateTime.UtcNow);
        if (until is null)
        {
            return false;
        }

        var text = EscrowEngine.ToSydneyText(until.Value);
        await player.ShowBlueMessageAsync(IsVietnamese(player)
            ? $"Vật phẩm nhận qua ký gửi chưa được giao dịch lại trước {text}."
            : $"An item received through escrow can't be traded on before {text}.").ConfigureAwait(false);
        return true;
    }

    /// <inheritdoc />
    public object CreateDefaultConfig() => new EscrowConfiguration
    {
        FileName = "renvolor-state.json",
        FeePercent = 5,
        AllowedCurrencies = [EscrowCurrency.Zen, EscrowCurrency.WCoinC, EscrowCurrency.WCoinP, EscrowCurrency.GoblinPoints],
        MaxOpenContractsPerAccount = 5,
        DefaultDeadlineHours = 24,
        MaxDeadlineHours = 72,
        BannedItems = [],
        PostEscrowTradeCooldownHours = 24,
    };

    /// <summary>Gets the engine built from the current configuration.</summary>
    /// <returns>The engine.</returns>
    public EscrowEngine GetEngine()
    {
        var configuration = this.Configuration ??= (EscrowConfiguration)this.CreateDefaultConfig();
        if (this._engine is { } cached && ReferenceEquals(cached.Configuration, configuration))
        {
            return cached.Engine;
        }

        var engine = new EscrowEngine(configuration, EscrowStore.Open(configuration.FileName));
        this._engine = (configuration, engine);
        return engine;
    }

    /// <inheritdoc />
    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        if (currentState != PlayerState.EnteredWorld || player.Account?.LoginName is not { } login)
        {
            return;
        }

        var engine = this.GetEngine();
        engine.ExpireDueContracts(DateTime.UtcNow);
        await this.HandOverAsync(player).ConfigureAwait(false);
        var owed = engine.PeekOwedDeliveries(login).Count;
        if (owed > 0)
        {
            await player.ShowBlueMessageAsync(IsVietnamese(player)
                ? $"Bạn có {owed} lần giao hàng ký gửi đang chờ."
                : $"{owed} escrow deliveries are waiting for you.").ConfigureAwait(false);
        }
    }

    /// <summary>Handles a request of the escrow window.</summary>
    /// <param name="player">The player.</param>
    /// <param name="action">The action, one of the action constants.</param>
    /// <param name="contractId">The contract the action is about, if any.</param>
    /// <param name="text">The text of the request: the buyer to pre-fill when opening, a reason when cancelling, the contract when creating.</param>
    /// <returns>The task.</returns>
    public async ValueTask HandlePacketAsync(Player player, byte action, string? contractId, string? text)
    {
        if (player.Account is not { } account)
        {
            return;
        }

        var engine = this.GetEngine();
        var now = DateTime.UtcNow;
        var code = action == CreateAction ? await this.CreateAsync(player, text ?? string.Empty, now).ConfigureAwait(false) : action switch
        {
            OpenAction => null,
            AcceptAction or ConfirmedAcceptAction => engine.AcceptContractAtomic(account.LoginName, player.Name, contractId ?? string.Empty, action == ConfirmedAcceptAction, now, contract => TryPay(player, contract)).Code,
            CancelAction => engine.CancelContract(account.LoginName, contractId ?? string.Empty, false, text ?? string.Empty, now).Code,
            _ => "UnknownAction",
        };

        if (code is not null)
        {
            await player.ShowBlueMessageAsync(code == "Ok"
                ? (IsVietnamese(player) ? "Hợp đồng ký gửi đã xong." : "The escrow contract is done.")
                : (IsVietnamese(player) ? $"Hợp đồng ký gửi không thực hiện được: {code}." : $"The escrow contract failed: {code}.")).ConfigureAwait(false);
        }

        if (code == "Ok")
        {
            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
            foreach (var other in await player.GameContext.GetPlayersAsync().ConfigureAwait(false))
            {
                await this.HandOverAsync(other).ConfigureAwait(false);
            }
        }

        await this.SendStateAsync(player, true, action == OpenAction ? text : null, code).ConfigureAwait(false);
    }

    /// <summary>Sends the escrow state to the player's client.</summary>
    /// <param name="player">The player.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    /// <param name="buyer">The buyer to pre-fill in a new contract.</param>
    /// <param name="result">The result code of the last action.</param>
    /// <returns>The task.</returns>
    public async ValueTask SendStateAsync(Player player, bool requested, string? buyer = null, string? result = null)
    {
        if (player.Account?.LoginName is not { } login)
        {
            return;
        }

        var engine = this.GetEngine();
        var contracts = engine.Store.Read(data => data.Contracts
            .Where(c => string.Equals(c.SellerLogin, login, StringComparison.OrdinalIgnoreCase)
                || string.Equals(c.AcceptedByLogin, login, StringComparison.OrdinalIgnoreCase)
                || (c.Status == EscrowContractStatus.Open && (string.Equals(c.TargetBuyer, login, StringComparison.OrdinalIgnoreCase) || string.Equals(c.TargetBuyer, player.Name, StringComparison.OrdinalIgnoreCase))))
            .Select(c => c.WithoutOtherLogins(login))
            .ToList());
        var json = JsonSerializer.Serialize(new
        {
            enabled = engine.Configuration.Enabled,
            buyer,
            result,
            contracts,
            owed = engine.PeekOwedDeliveries(login),
            reputation = engine.GetReputation(login),
        });
        await player.InvokeViewPlugInAsync<IRenvolorEscrowViewPlugIn>(p => p.ShowEscrowAsync(json, requested)).ConfigureAwait(false);
    }

    /// <summary>
    /// Hands the player in the game what escrow owes his account, delivery by delivery: the items into his bag, the Zen,
    /// the coins. A delivery which doesn't fit stays owed, as do jewels, which the game doesn't hand over.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The task.</returns>
    public async ValueTask HandOverAsync(Player player)
    {
        if (player.Account?.LoginName is not { } login || player.PlayerState.CurrentState != PlayerState.EnteredWorld)
        {
            return;
        }

        var engine = this.GetEngine();
        foreach (var owed in engine.PeekOwedDeliveries(login).Where(o => o.Jewels.Count == 0))
        {
            if (engine.TakeOwedDelivery(owed.DeliveryId) is not { } delivery)
            {
                continue;
            }

            var goods = new GiftCodeOwedReward
            {
                Items = delivery.Items.Select(i => new GiftCodeItem
                {
                    Group = i.Group, Number = i.Number, Level = i.Level, Durability = i.Durability, Skill = i.Skill, Luck = i.Luck, OptionLevel = i.OptionLevel, ExcellentOptions = i.ExcellentOptions,
                }).ToList(),
                Zen = (int)Math.Min(delivery.Zen, int.MaxValue),
            };
            if (delivery.Zen > int.MaxValue || !await GiftCodeRewards.GiveGoodsAsync(player, goods).ConfigureAwait(false))
            {
                engine.RestoreOwedDelivery(delivery);
                await player.ShowBlueMessageAsync(IsVietnamese(player) ? "Túi đồ không đủ chỗ cho hàng ký gửi." : "Your bag has no room for the escrow delivery.").ConfigureAwait(false);
                return;
            }

            Give(player, delivery.CoinCurrency, delivery.Coins);
            await player.SaveProgressAsync().ConfigureAwait(false);
            await player.ShowBlueMessageAsync(IsVietnamese(player) ? $"Đã nhận: {delivery.ReasonVi}." : $"Delivered: {delivery.ReasonEn}.").ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Creates the contract of the request, of the kind which the configuration enables, with the goods of the
    /// seller's bag slots and Zen, and takes them (and the coins of a direct VND contract's bond and seller fee).
    /// </summary>
    private async ValueTask<string> CreateAsync(Player player, string json, DateTime now)
    {
        EscrowCreateRequest? request;
        try
        {
            request = JsonSerializer.Deserialize<EscrowCreateRequest>(json, new JsonSerializerOptions(JsonSerializerDefaults.Web));
        }
        catch (JsonException)
        {
            request = null;
        }

        if (request is null || player.Account is not { } account || player.Inventory is not { } inventory)
        {
            return "InvalidRequest";
        }

        var engine = this.GetEngine();
        var configuration = engine.Configuration;
        var sellerCoins = request.Kind == EscrowDirectVndEngine.ModeName ? request.Bond + EscrowDirectVndEngine.ComputeServiceFeeCoins(configuration, request.Price).SellerFeePaid : 0;
        if (sellerCoins > 0 && !TryTake(player, configuration.DirectVndServiceFeeCurrency, sellerCoins))
        {
            return "NotEnoughCoins";
        }

        var items = request.Slots.Distinct().Select(inventory.GetItem).ToList();
        if (items.Any(i => i?.Definition is null) || request.Zen < 0 || request.Zen > player.Money)
        {
            Give(player, configuration.DirectVndServiceFeeCurrency, sellerCoins);
            return "GoodsNotHeld";
        }

        var snapshots = items.Select(i => MarketPlugIn.SnapshotFromItem(i!)).Select(s => new EscrowItemSnapshot
        {
            NameEn = s.NameEn, NameVi = s.NameVi, Group = s.Group, Number = s.Number, Level = s.Level, Durability = s.Durability, Skill = s.Skill, Luck = s.Luck, OptionLevel = s.OptionLevel, ExcellentOptions = s.ExcellentOptions,
        }).ToList();
        var (login, name) = (account.LoginName, player.Name);
        var (code, contract) = request.Kind switch
        {
            EscrowDirectVndEngine.ModeName => new EscrowDirectVndEngine(configuration, engine.Store).CreateDirectVndContract(
                login, name, request.Buyer, snapshots, request.Zen, null, request.Price, request.BankBin, request.BankName, request.BankAccount, request.BankHolder, request.Bond, request.Secret, request.Hours, request.Confirm, now),
            EscrowHostVndEngine.ModeName => new EscrowHostVndEngine(configuration, engine.Store).CreateHostVndContract(
                login, name, request.Buyer, snapshots, request.Zen, null, request.Price, request.BankBin, request.BankName, request.BankAccount, request.BankHolder, request.Hours, request.Confirm, now),
            _ when !configuration.Enabled => ("Disabled", null),
            _ => engine.CreateContract(login, name, request.Buyer, snapshots, request.Zen, null, request.Currency, request.Price, request.Hours, request.Confirm, now),
        };
        if (contract is null)
        {
            Give(player, configuration.DirectVndServiceFeeCurrency, sellerCoins);
            return code;
        }

        player.TryRemoveMoney((int)request.Zen);
        foreach (var item in items)
        {
            var slot = item!.ItemSlot;
            await inventory.RemoveItemAsync(item).ConfigureAwait(false);
            await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
            await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(slot)).ConfigureAwait(false);
        }

        if (!await player.SaveProgressAsync().ConfigureAwait(false))
        {
            engine.WithdrawUnsavedContract(contract.ContractId);
            return "NotSaved";
        }

        return code;
    }

    /// <summary>Gives the player an amount of Zen or of his account's coins.</summary>
    private static void Give(Player player, EscrowCurrency currency, long amount)
    {
        var (account, coins) = (player.Account!, (int)Math.Clamp(amount, 0, int.MaxValue));
        switch (currency)
        {
            case EscrowCurrency.Zen when coins > 0: player.TryAddMoney(coins); break;
            case EscrowCurrency.WCoinC: account.WCoinC += coins; break;
            case EscrowCurrency.WCoinP: account.WCoinP += coins; break;
            case EscrowCurrency.GoblinPoints: account.GoblinPoints += coins; break;
        }
    }

    /// <summary>Takes the buyer's total of an in-game contract from his Zen or his coins; other currencies can't be paid in the game, a VND contract's price is paid by bank.</summary>
    private static bool TryPay(Player player, EscrowContract contract)
        => contract.Mode == "InGame" && TryTake(player, contract.PriceCurrency, contract.BuyerTotalDebit);

    /// <summary>Takes an amount of the player's Zen or of his account's coins; other currencies can't be taken in the game.</summary>
    private static bool TryTake(Player player, EscrowCurrency currency, long total)
    {
        var account = player.Account!;
        switch (currency)
        {
            case EscrowCurrency.Zen:
                return total <= int.MaxValue && player.TryRemoveMoney((int)total);
            case EscrowCurrency.WCoinC when account.WCoinC >= total:
                account.WCoinC -= (int)total;
                return true;
            case EscrowCurrency.WCoinP when account.WCoinP >= total:
                account.WCoinP -= (int)total;
                return true;
            case EscrowCurrency.GoblinPoints when account.GoblinPoints >= total:
                account.GoblinPoints -= (int)total;
                return true;
            default:
                return false;
        }
    }

    private static bool IsVietnamese(Player player) => player.Culture.TwoLetterISOLanguageName == "vi";
}
