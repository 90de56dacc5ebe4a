namespace RENVOLOR.Web.AdminPanel.Components;

using System;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;

/// <summary>The toggle of the cash shop: turning it on activates CashShopFeaturePlugIn; turning it off (after a confirmation) deactivates it for classic play: no purchases, no free reward coins.</summary>
[Authorize]
public partial class CashShopSwitch : ComponentBase
{
    private bool _loading = true;
    private bool _enabled;
    private bool _saving;

    // Turning the switch off asks first, so the deactivation of the PlugIn is confirmed.
    private bool _confirmingTurnOff;

    // The display name of the season this instance runs.
    private string SeasonName =>
        RenvolorSeasonInstance.Current switch
        {
            "s9" => "Season 9",
            "arena" => "Arena",
            _ => "Season 6.3",
        };

    [Inject] private ILogger<CashShopSwitch> Logger { get; set; } = default!;
    [Inject] private IToastService ToastService { get; set; } = default!;
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = default!;
    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;

    /// <summary>
    /// _loading is cleared in finally, so a failed read still unlocks the switch, which then shows
    /// off (the default of _enabled).
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Reads the stored activation of the cash shop PlugIn.
            var (_, enabled, _) = await PlugInSettings.ReadStoredAsync<CashShopSettings>(PersistenceContextProvider, typeof(CashShopFeaturePlugIn), CancellationToken.None).ConfigureAwait(true);
            _enabled = enabled;
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "The cash shop switch couldn't be read.");
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>
    /// Only Vietnamese gets its own text. L4 also covers German and Chinese, and any other language
    /// falls back to English.
    /// </summary>
    private static string L(string en, string vi)
        => System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
            ? vi
            : en;

    private static string L4(string en, string vi, string de, string zh)
        => System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "vi" => vi,
            "de" => de,
            "zh" => zh,
            _ => en,
        };

    /// <summary>Change event of the switch: turning the cash shop on applies at once. Turning it off shows a confirmation panel (ConfirmTurnOffAsync / cancel) first, while the switch keeps its current state.</summary>
    private async Task OnChangedAsync(ChangeEventArgs args)
    {
        // The value may arrive as a bool or as text. Only "true" in any case counts as on; null or
        // anything else counts as off.
        var enable = args.Value is bool on
            ? on
            : string.Equals(args.Value?.ToString(), "true", StringComparison.OrdinalIgnoreCase);
        // Only a change from on to off waits for confirmation. _enabled stays unchanged until
        // ConfirmTurnOffAsync runs.
        if (!enable && _enabled)
        {
            _confirmingTurnOff = true;
            return;
        }

        // Any other change drops a pending confirmation and applies at once.
        _confirmingTurnOff = false;
        await ApplySwitchAsync(enable).ConfigureAwait(true);
    }

    /// <summary>The confirmed "Turn off the cash shop" button of the warning panel.</summary>
    private async Task ConfirmTurnOffAsync()
    {
        _confirmingTurnOff = false;
        await ApplySwitchAsync(false).ConfigureAwait(true);
    }

    /// <summary>Activates or deactivates the cash shop PlugIn and shows the outcome.</summary>
    private async Task ApplySwitchAsync(bool enable)
    {
        _saving = true;
        try
        {
            // The PlugIn is addressed by the GUID of its type.
            var id = typeof(CashShopFeaturePlugIn).GUID;
            var response = await PluginOperations.SetActiveAsync(id, enable, false, null, CancellationToken.None).ConfigureAwait(true);
            // The first call may answer with a confirmationToken. The call is then repeated with
            // the confirmation flag and that token; without a token the first call stands.
            var token = response["confirmationToken"]?.GetValue<string>();
            if (token is not null)
            {
                await PluginOperations.SetActiveAsync(id, enable, true, token, CancellationToken.None).ConfigureAwait(true);
            }

            // _enabled changes only after both calls succeed. On failure it keeps its old value.
            _enabled = enable;
            ToastService.ShowSuccess(L(
                enable ? "The cash shop is on." : "The cash shop is off: classic play.",
                enable ? "Đã bật cash shop." : "Đã tắt cash shop: chơi kiểu classic."));
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "The cash shop switch couldn't be saved.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Cleared in finally, so the switch and buttons are enabled again after an error too.
            _saving = false;
        }
    }
}
