using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Text.Json;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Views;

namespace RENVOLOR.GameLogic.PlugIns.Escrow;

/// <summary>
/// Escrow contracts in the game: the window with the contracts a player sees and what he is owed,
/// and the buyer's accept, which pays the price and queues the goods. The state lives in the
/// <see cref="EscrowStore"/> shared with the website.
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
    /// <param name="text">The text of the request: the buyer to pre-fill when opening, a reason when cancelling.</param>
    /// <returns>The task.</returns>
    public async ValueTask HandlePacketAsync(Player player, byte action, string? contractId, string? text)
    {
        if (player.Account is not { } account)
        {
            return;
        }

        var engine = this.GetEngine();
        var now = DateTime.UtcNow;
        var code = action switch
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

    /// <summary>Takes the buyer's total of a contract from his Zen or his coins; other currencies can't be paid in the game.</summary>
    private static bool TryPay(Player player, EscrowContract contract)
    {
        var account = player.Account!;
        var total = contract.BuyerTotalDebit;
        switch (contract.PriceCurrency)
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
