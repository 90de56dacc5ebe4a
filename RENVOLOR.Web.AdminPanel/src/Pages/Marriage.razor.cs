/*
 * Admin page, limited to the administrator policy, for editing the marriage plug-in's stored
 * settings and active flag and for listing and dissolving couples. LoadAsync reads the stored
 * configuration and flag, keeps a private copy, and opens the couple store named by that copy to
 * fill the list. SaveAsync clamps the numbers, then sends first the configuration and then the
 * flag through a preview call and a token-confirmed apply call. After that it reloads. Failures
 * show as error toasts, and unexpected ones are also logged.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using System.Globalization;
using System.Text.Json;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared;
using RENVOLOR.Web.Shared.Components.Toast;

namespace RENVOLOR.Web.AdminPanel.Pages;

[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/marriage")]
public partial class Marriage : ComponentBase
{
    // ──────────────────────────────────────────────
    // Services
    // ──────────────────────────────────────────────

    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = null!;
    [Inject] private IToastService ToastService { get; set; } = null!;
    [Inject] private ILogger<Marriage> Logger { get; set; } = null!;

    // ──────────────────────────────────────────────
    // State
    // ──────────────────────────────────────────────

    private GameLogic.PlugIns.Marriage.MarriageConfiguration _configuration = new();
    private IReadOnlyList<GameLogic.PlugIns.Marriage.MarriageCoupleEntry> _couples = Array.Empty<GameLogic.PlugIns.Marriage.MarriageCoupleEntry>();
    /// <summary>
    /// Starts true, so the page counts as loading until the first LoadAsync ends.
    /// </summary>
    private bool _isLoading = true;
    private bool _isSaving;
    private bool _isActive;

    protected override async Task OnInitializedAsync()
    {
        await LoadAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Picks the text by the two-letter code of the UI culture, so only "vi" gets the second
    /// argument and every other culture gets the first.
    /// </summary>
    private static string L(string english, string vietnamese)
    {
        return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi" ? vietnamese : english;
    }

    private static string FormatSydney(DateTime utc)
    {
        // SpecifyKind relabels the value as UTC without shifting it, so an Unspecified or Local
        // value is read as UTC instead of being rejected by ConvertTimeFromUtc.
        TimeZoneInfo zone = HostSettings.CurrentTimeZone();
        return TimeZoneInfo
            .ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), zone)
            .ToString("yyyy-MM-dd HH:mm", CultureInfo.CurrentUICulture);
    }

    // ──────────────────────────────────────────────
    // Data operations
    // ──────────────────────────────────────────────

    private async Task LoadAsync()
    {
        // The finally block resets this even when the read or store open throws.
        _isLoading = true;

        try
        {
            (bool found, bool active, GameLogic.PlugIns.Marriage.MarriageConfiguration? configuration) stored =
                await API.PlugInSettings.ReadStoredAsync<GameLogic.PlugIns.Marriage.MarriageConfiguration>(
                        PersistenceContextProvider,
                        typeof(GameLogic.PlugIns.Marriage.MarriagePlugIn))
                    .ConfigureAwait(true);

            _isActive = stored.active;
            GameLogic.PlugIns.Marriage.MarriageConfiguration raw = stored.configuration
                ?? new GameLogic.PlugIns.Marriage.MarriageConfiguration();
            // A JSON round trip builds a fresh instance, so page edits change only this copy and
            // not the object the read returned. A null result falls back to defaults.
            _configuration = JsonSerializer.Deserialize<GameLogic.PlugIns.Marriage.MarriageConfiguration>(
                                 JsonSerializer.Serialize(raw)) ?? new GameLogic.PlugIns.Marriage.MarriageConfiguration();

            // The store file comes from the copied configuration, and the engine gets the stored
            // active flag rather than the page's switch.
            GameLogic.PlugIns.Marriage.MarriageStore store =
                GameLogic.PlugIns.Marriage.MarriageStore.Open(_configuration.FileName);
            _couples = new GameLogic.PlugIns.Marriage.MarriageEngine(
                _configuration, store, stored.active ).AllCouples();
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error loading Marriage configuration.");
            ToastService.ShowError(string.Format(
                RENVOLOR.Web.AdminPanel.Properties.Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task SaveAsync()
    {
        // Out-of-range input is pulled to the nearest bound before saving. For example,
        // MinimumLevel 0 becomes 1 and 500 becomes 400, and CeremonyRadius 100 becomes 60.
        _configuration.MinimumLevel = Math.Clamp(_configuration.MinimumLevel, 1, 400);
        _configuration.CeremonyRadius = Math.Clamp(_configuration.CeremonyRadius, 2, 60);

        _isSaving = true;

        try
        {
            RENVOLOR.PlugIns.PlugInConfiguration pluginConfig = new();
            pluginConfig.SetConfiguration(_configuration);
            // A null serialized form is sent as an empty JSON object.
            string json = pluginConfig.CustomConfiguration ?? "{}";

            // The plug-in type's GUID identifies the target in both the configuration and
            // active-flag operations.
            Guid plugInId = typeof(GameLogic.PlugIns.Marriage.MarriagePlugIn).GUID;

            // Each change is a two-step call. The preview (apply: false) may return a
            // confirmation token, and the change is confirmed only when one comes back.
            System.Text.Json.Nodes.JsonNode previewConfigReply =
                await PluginOperations.ReplaceFromPanelAsync(plugInId, _configuration, json, apply: false)
                    .ConfigureAwait(true);
            // A missing key or a JSON null gives a null token, which skips the apply step. A
            // non-string value throws and lands in the general catch.
            string? configToken = previewConfigReply["confirmationToken"]?.GetValue<string>();
            if (configToken is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(
                        plugInId, _configuration, json, apply: true, confirmationToken: configToken)
                    .ConfigureAwait(true);
            }

            // The flag is sent only after the configuration call completes, and through the same
            // preview-then-confirm pattern.
            System.Text.Json.Nodes.JsonNode previewActiveReply =
                await PluginOperations.SetActiveAsync(plugInId, _isActive, apply: false)
                    .ConfigureAwait(true);
            string? activeToken = previewActiveReply["confirmationToken"]?.GetValue<string>();
            if (activeToken is not null)
            {
                await PluginOperations.SetActiveAsync(plugInId, _isActive, apply: true, confirmationToken: activeToken)
                    .ConfigureAwait(true);
            }

            ToastService.ShowSuccess(L("Saved Marriage settings.", "Đã lưu cài đặt Kết hôn."));
            // Reloading replaces the edited copy with what is now stored and rebuilds the couple
            // list.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException ex)
        {
            // These errors show their own message and are not logged.
            ToastService.ShowError(ex.Message);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving Marriage settings.");
            ToastService.ShowError(string.Format(
                RENVOLOR.Web.AdminPanel.Properties.Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            _isSaving = false;
        }
    }

    private void DissolveCouple(string partnerAName)
    {
        // The engine is built with enabled: true whatever the page's switch says.
        GameLogic.PlugIns.Marriage.MarriageEngine engine =
            new(_configuration, GameLogic.PlugIns.Marriage.MarriageStore.Open(_configuration.FileName), enabled: true);
        // The divorce time is taken in UTC. The extra out value is discarded.
        var outcome = engine.Divorce(partnerAName, DateTime.UtcNow, out _);
        // Only a Success result refreshes the list and shows a toast. Any other outcome leaves the
        // list unchanged and shows nothing.
        if (outcome == GameLogic.PlugIns.Marriage.MarriageActionResult.Success)
        {
            _couples = engine.AllCouples();
            ToastService.ShowSuccess(L("Dissolved marriage.", "Đã hủy kết hôn."));
        }
    }
}
