/*
 * Code-behind for a Blazor admin page that edits the PlayerRanking plug-in's stored configuration
 * and its active flag. LoadAsync reads the stored state and keeps an independent copy that the
 * page edits. SaveAsync clamps that copy and sends it through a two-step stage-then-apply call. It
 * then compares the stored active flag with the page's flag, sends a toggle the same way only when
 * they differ, and finally reloads. Load and save errors appear as toasts, and the loading and
 * saving flags are reset in finally blocks.
 */
using System.Text.Json;

using RENVOLOR.GameLogic.PlugIns.PlayerRanking;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Administration page for the PlayerRanking plug-in: enable panel, multi-stat bulk, top count, cache duration.
/// </summary>
public partial class RankingsSettings
{
    /// <summary>
    /// Holds the editable copy made in LoadAsync. It stays null until a load succeeds, and
    /// SaveAsync does nothing while it is null.
    /// </summary>
    private RENVOLOR.GameLogic.PlugIns.PlayerRanking.PlayerRankingConfiguration? _configuration;
    /// <summary>
    /// Holds the active state the page wants. On save it is compared with the stored flag to decide
    /// whether a toggle call is sent.
    /// </summary>
    private bool _isActive = true;
    private bool _isLoading = true;
    private bool _isSaving;
    private bool _isVi;

    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = default!;
    [Inject] private IToastService ToastService { get; set; } = default!;
    [Inject] private ILogger<RankingsSettings> Logger { get; set; } = default!;

    /// <inheritdoc />
    protected override Task OnInitializedAsync()
    {
        // Picks the Vietnamese texts in L when the current UI culture's two-letter code is "vi",
        // ignoring case.
        _isVi = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            .Equals("vi", StringComparison.OrdinalIgnoreCase);
        return LoadAsync();
    }

    private string L(string en, string vi) => _isVi ? vi : en;

    /// <summary>
    /// Changes only which texts L returns. Nothing is reloaded.
    /// </summary>
    private void SetLanguage(bool vi) => _isVi = vi;

    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            (bool exists, bool isActive, RENVOLOR.GameLogic.PlugIns.PlayerRanking.PlayerRankingConfiguration? cfg) =
                await PlugInSettings.ReadStoredAsync<RENVOLOR.GameLogic.PlugIns.PlayerRanking.PlayerRankingConfiguration?>(
                    PersistenceContextProvider,
                    typeof(RENVOLOR.GameLogic.PlugIns.PlayerRanking.PlayerRankingPlugIn), default).ConfigureAwait(true);
            _isActive = isActive;
            // Serializing and deserializing makes a separate object, so page edits don't change
            // the instance returned by ReadStoredAsync. A null stored value or a null result falls
            // back to a default configuration.
            _configuration = JsonSerializer.Deserialize<RENVOLOR.GameLogic.PlugIns.PlayerRanking.PlayerRankingConfiguration>(
                JsonSerializer.Serialize(cfg ?? new RENVOLOR.GameLogic.PlugIns.PlayerRanking.PlayerRankingConfiguration())) 
                ?? new RENVOLOR.GameLogic.PlugIns.PlayerRanking.PlayerRankingConfiguration();
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error loading Player Ranking settings.");
            // On failure the exception message is shown and _configuration keeps its previous
            // value.
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task SaveAsync()
    {
        RENVOLOR.GameLogic.PlugIns.PlayerRanking.PlayerRankingConfiguration? cfg = _configuration;
        if (cfg is null)
        {
            return;
        }

        _isSaving = true;
        try
        {
            // Changes the bound object itself, so the page shows the clamped values. For example,
            // TopCount 3 becomes 5 and 250 becomes 100; CacheSeconds -10 becomes 0 and 600 becomes
            // 300.
            cfg.TopCount = Math.Clamp(cfg.TopCount, 5, 100);
            cfg.CacheSeconds = Math.Clamp(cfg.CacheSeconds, 0, 300);

            PlugInConfiguration wrapper = new PlugInConfiguration();
            wrapper.SetConfiguration(cfg);
            // Falls back to an empty JSON object when the wrapper produces no custom
            // configuration.
            string json = wrapper.CustomConfiguration ?? "{}";

            Guid pluginId = typeof(RENVOLOR.GameLogic.PlugIns.PlayerRanking.PlayerRankingPlugIn).GUID;

            // Calling with apply false stages the change. Only when the reply carries a
            // confirmationToken is the second call made, with apply true and that token.
            System.Text.Json.Nodes.JsonObject stage =
                await PluginOperations.ReplaceFromPanelAsync(pluginId, cfg, json, apply: false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true);
            string? confirmationToken = stage["confirmationToken"]?.GetValue<string?>();
            if (confirmationToken is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(pluginId, cfg, json, apply: true,
                    confirmationToken: confirmationToken, cancellationToken: default).ConfigureAwait(true);
            }

            (_, bool currentlyActive, _) =
                await PlugInSettings.ReadStoredAsync<RENVOLOR.GameLogic.PlugIns.PlayerRanking.PlayerRankingConfiguration?>(
                    PersistenceContextProvider,
                    typeof(RENVOLOR.GameLogic.PlugIns.PlayerRanking.PlayerRankingPlugIn), default).ConfigureAwait(true);
            if (currentlyActive != _isActive)
            {
                System.Text.Json.Nodes.JsonObject toggleStage =
                    await PluginOperations.SetActiveAsync(pluginId, _isActive, apply: false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true);
                string? toggleToken = toggleStage["confirmationToken"]?.GetValue<string?>();
                if (toggleToken is not null)
                {
                    await PluginOperations.SetActiveAsync(pluginId, _isActive, apply: true,
                        confirmationToken: toggleToken, cancellationToken: default).ConfigureAwait(true);
                }
            }

            ToastService.ShowSuccess(L("Saved Player Rankings & Add Stats settings.",
                "Đã lưu cài đặt Bảng xếp hạng & Cộng điểm."));
            // Replaces _configuration with a fresh copy of what is now stored.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException aoe)
        {
            // These errors are shown without being logged. Other exceptions below are both logged
            // and shown.
            ToastService.ShowError(aoe.Message);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving Player Rankings settings.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Runs on every path, after the reload, so the saving flag is always cleared.
            _isSaving = false;
        }
    }
}
