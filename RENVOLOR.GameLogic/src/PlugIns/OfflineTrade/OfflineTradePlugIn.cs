/*
 * Runs the /offtrade start flow. It gathers the player's character, shop, position and money into
 * flags and lets OfflineTradeEngine decide. If the decision allows it, the flow charges the fee
 * and asks the offline player manager to keep the shop running after the player disconnects. Every
 * refusal is shown as a blue message in Vietnamese or English, picked from the player's culture.
 * The fee is taken before the session starts and is handed back if the manager does not start it.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlayerShopCurrencies;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.PlugIns;
using RENVOLOR.Pathfinding;
using RENVOLOR.GameLogic.Views;
using System.Threading.Tasks;
using System;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.OfflineTrade;

/// <summary>
/// Offline shop vending (<c>/offtrade</c>): leave your personal shop open while true-offline, selling at the
/// configured prices while the player is disconnected. Disabled by default.
/// Configure it in Game AppConfig -> Plug-Ins Configuration -> <b>RENVOLOR Offline Trade (/offtrade)</b>.
/// </summary>
[PlugIn]
[Display(Name = "RENVOLOR Offline Trade (/offtrade)", Description = "Lets players leave their personal shop open in town while offline, selling for Zen or coins (OFF by default).")]
[Guid("6C9D4A10-8F3B-4B7E-A2D5-91E40C8A7F12")]
public sealed class OfflineTradePlugIn : IFeaturePlugIn, ISupportCustomConfiguration<OfflineTradeConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    public OfflineTradeConfiguration Configuration { get; set; } = null!;

    /// <summary>
    /// Returns null when the feature plug-in is not active; TryStartAsync treats that as disabled.
    /// </summary>
    public static OfflineTradePlugIn? Get(RENVOLOR.GameLogic.IGameContext gameContext) =>
        gameContext.FeaturePlugIns.GetPlugIn<OfflineTradePlugIn>();

    public static async ValueTask<bool> TryStartAsync(Player player)
    {
        // Only a culture whose two-letter language is vi gets Vietnamese text; every other culture
        // gets English.
        var isVi = player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
        if (Get(player.GameContext) is not { } plugIn)
        {
            await player.ShowBlueMessageAsync(isVi
                ? "Tính năng treo cửa hàng offline (/offtrade) hiện chưa được bật."
                : "Offline trade (/offtrade) is currently disabled by the administrator.").ConfigureAwait(false);
            return false;
        }

        // Falls back to default settings when no configuration is assigned; unlike the news
        // plug-in, this default is not stored back.
        var cfg = plugIn.Configuration ?? new OfflineTradeConfiguration();
        var accountLogin = player.Account?.LoginName;
        // A character counts as present only with a selected character, a current map and a
        // non-empty login name, because that login later identifies the offline session.
        var hasCharacter = player.SelectedCharacter is not null && player.CurrentMap is not null && !string.IsNullOrEmpty(accountLogin);
        var offlineManager = player.GameContext.OfflinePlayerManager;
        // Shop items are copied into one array, so the item count and the currency check work on
        // the same set.
        var items = player.ShopStorage?.Items.ToArray() ?? Array.Empty<Item>();
        // Any item priced in something other than Zen marks the shop as using coin currencies;
        // items with no store price do not match.
        var usesNonZenCurrency = items.Any(i => i.GetStorePrice() is { Kind: not ShopPriceKind.Zen });
        // Safe-zone status comes from the terrain flag at the player's current tile; with no map
        // it is false.
        var isSafeZone = player.CurrentMap is { } map && map.Terrain.SafezoneMap[player.Position.X, player.Position.Y];

        // isPlugInActive is passed as true because a missing plug-in was already handled above;
        // without a map the map number is 0.
        var decision = OfflineTradeEngine.EvaluateStart(
            config: cfg,
            isPlugInActive: true,
            hasCharacter: hasCharacter,
            isAlive: player.IsAlive,
            isInMiniGame: player.CurrentMiniGame is not null,
            alreadyOffline: !string.IsNullOrEmpty(accountLogin) && offlineManager.IsActive(accountLogin),
            isStoreOpen: player.ShopStorage?.StoreOpen == true,
            storeItemCount: items.Length,
            isSafeZone: isSafeZone,
            mapNumber: player.CurrentMap?.Definition.Number ?? 0,
            level: player.Level,
            zen: player.Money,
            usesNonZenCurrency: usesNonZenCurrency);

        // For a denial, decision.ZenFee is non-zero only for NotEnoughZen, which is the only
        // message that prints it.
        if (!decision.Allowed)
        {
            await player.ShowBlueMessageAsync(FormatDenial(decision.Reason, cfg, decision.ZenFee, isVi)).ConfigureAwait(false);
            return false;
        }

        // Money is checked again when it is removed; if removal fails, the player sees the same
        // NotEnoughZen message as a denial.
        if (decision.ZenFee > 0 && !player.TryRemoveMoney(decision.ZenFee))
        {
            await player.ShowBlueMessageAsync(FormatDenial(OfflineTradeDenialReason.NotEnoughZen, cfg, decision.ZenFee, isVi)).ConfigureAwait(false);
            return false;
        }

        await player.ShowBlueMessageAsync(isVi
            ? "Đang bật treo cửa hàng offline (/offtrade). Cửa hàng sẽ tiếp tục mở sau khi bạn thoát game."
            : "Starting offline trade (/offtrade). Your personal shop will stay open while you disconnect.").ConfigureAwait(false);

        // accountLogin is non-empty here because hasCharacter required it; the method reports
        // success only when the manager reports the session started.
        if (await offlineManager.StartOffTradeAsync(
                player,
                accountLogin!,
                decision.MaxDurationHours,
                decision.StopWhenSoldOut).ConfigureAwait(false))
        {
            return true;
        }

        // Returns the fee taken above, because the session did not start.
        if (decision.ZenFee > 0)
            player.TryAddMoney(decision.ZenFee);
        await player.ShowBlueMessageAsync(isVi
            ? "Không thể khởi tạo cửa hàng offline. Vui lòng thử lại."
            : "Could not start offline trade session. Please try again.").ConfigureAwait(false);
        return false;
    }

    public object CreateDefaultConfig() => new OfflineTradeConfiguration();

    /// <summary>
    /// Maps each denial reason to a message in the chosen language; reasons without their own case,
    /// such as Disabled, get the generic text. LevelTooLow applies the same minimum of 1 as the
    /// engine.
    /// </summary>
    private static string FormatDenial(OfflineTradeDenialReason reason, OfflineTradeConfiguration cfg, int fee, bool isVi) =>
        reason switch
        {
            OfflineTradeDenialReason.NoCharacterSelected => isVi ? "Chưa chọn nhân vật." : "No character selected.",
            OfflineTradeDenialReason.NotAlive => isVi ? "Nhân vật phải còn sống để dùng /offtrade." : "You must be alive to start offline trade.",
            OfflineTradeDenialReason.InMiniGame => isVi ? "Không thể dùng /offtrade trong phụ bản/sự kiện." : "Cannot start offline trade inside an event or mini-game.",
            OfflineTradeDenialReason.AlreadyOffline => isVi ? "Tài khoản này đang có phiên offline hoạt động." : "An offline session is already active for this account.",
            OfflineTradeDenialReason.StoreNotOpen => isVi ? "Hãy mở Cửa Hàng Cá Nhân và đặt giá vật phẩm trước khi gõ /offtrade." : "Open your Personal Store with priced items before typing /offtrade.",
            OfflineTradeDenialReason.StoreEmpty => isVi ? "Cửa hàng cá nhân của bạn chưa có vật phẩm nào." : "Your personal store has no items listed.",
            OfflineTradeDenialReason.NotInSafeZone => isVi ? "Bạn cần đứng trong vùng an toàn (trong thành) để bật /offtrade." : "You must stand inside a town safe zone to start /offtrade.",
            OfflineTradeDenialReason.MapNotAllowed => isVi ? "Bản đồ này không cho phép treo cửa hàng offline." : "Offline trade is not allowed on this map.",
            OfflineTradeDenialReason.LevelTooLow => isVi ? $"Cần tối thiểu cấp {Math.Max(1, cfg.MinimumLevel)} để dùng /offtrade." : $"You need at least level {Math.Max(1, cfg.MinimumLevel)} to use /offtrade.",
            OfflineTradeDenialReason.CoinCurrenciesNotAllowed => isVi ? "Máy chủ chỉ cho phép /offtrade bán bằng Zen." : "Server settings allow Zen-only shops in offline trade.",
            OfflineTradeDenialReason.NotEnoughZen => isVi ? $"Cần {fee:N0} Zen phí mở cửa hàng offline." : $"You need {fee:N0} Zen to start offline trade.",
            _ => isVi ? "Không thể bật /offtrade." : "Cannot start offline trade.",
        };
}
