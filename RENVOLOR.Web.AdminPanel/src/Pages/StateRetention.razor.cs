/*
 * Admin page where an administrator can view and edit the state-retention plug-in settings, see
 * the state store's active and archived row counts, save changes, switch the plug-in on or off, or
 * archive expired rows at once. LoadAsync reads the stored configuration and copies it for
 * editing. It then uses the configured file name to count rows and read retention metadata.
 * SaveAsync and ArchiveNowAsync both end by calling LoadAsync, so the page shows what was
 * persisted. Each write is a two-step exchange: a first call returns a confirmation token, and a
 * second call passes it back to apply the change.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared;
using RENVOLOR.Web.Shared.Components.Toast;

namespace RENVOLOR.Web.AdminPanel.Pages;

[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/state-retention")]
public partial class StateRetention : ComponentBase
{
    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;

    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = default!;

    [Inject]
    private IToastService ToastService { get; set; } = default!;

    [Inject]
    private ILogger<StateRetention> Logger { get; set; } = default!;

    private RenvolorStateRetentionConfiguration? _configuration;
    private RenvolorStateRetentionMetadata? _meta = new();
    private bool _isActive = true;
    private int _activeRows;
    private int _archivedRows;
    /// <summary>
    /// Starts true so the first render shows the loading state before OnInitializedAsync finishes.
    /// </summary>
    private bool _isLoading = true;
    private bool _isSaving;

    protected override Task OnInitializedAsync() => LoadAsync();

    /// <summary>
    /// Chooses by the UI culture's two-letter name, so "vi-VN" gets the Vietnamese text and every
    /// other culture gets English.
    /// </summary>
    private static string L(string en, string vi) =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    private static readonly TimeZoneInfo SydneyZone = ResolveSydneyZone();

    /// <summary>
    /// SpecifyKind marks the value as UTC so ConvertTimeFromUtc accepts it even when its Kind is
    /// Local; the target zone is whatever the host settings return.
    /// </summary>
    private static string SydneyTime(DateTime utc) =>
        TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), SydneyZone)
            .ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

    private static TimeZoneInfo ResolveSydneyZone() => RENVOLOR.Interfaces.HostSettings.CurrentTimeZone();

    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            var (hasStoredConfig, isActive, stored) = await PlugInSettings
                .ReadStoredAsync<RenvolorStateRetentionConfiguration>(
                    PersistenceContextProvider,
                    typeof(RenvolorStateRetentionPlugIn), default)
                .ConfigureAwait(true);
            // With no stored configuration the plug-in counts as active; otherwise the stored flag
            // is used.
            _isActive = !hasStoredConfig || isActive;
            stored ??= new RenvolorStateRetentionConfiguration();
            // The JSON round trip gives the form its own copy, separate from the instance the read
            // returned.
            var json = JsonSerializer.Serialize(stored);
            _configuration = JsonSerializer.Deserialize<RenvolorStateRetentionConfiguration>(json) ?? new RenvolorStateRetentionConfiguration();

            var stateStore = RenvolorStateStore.Open(_configuration.FileName);
            // stateStore may be null, and then a null path is passed to the registry.
            var backend = RenvolorPlayerStateRowStoreRegistry.GetBackend(stateStore?.FilePath);
            _activeRows = backend.CountRows();
            _archivedRows = backend.CountArchivedRows();
            _meta = RenvolorStateRetentionPlugIn.ReadMetadata(_configuration.FileName);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error loading State Retention settings.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task SaveAsync()
    {
        var cfg = _configuration;
        // _configuration stays null when a load failed before assigning it, so there is nothing to
        // save.
        if (cfg is null)
        {
            return;
        }
        _isSaving = true;
        try
        {
            var pluginConfig = new PlugInConfiguration();
            pluginConfig.SetConfiguration(cfg);
            var json = pluginConfig.CustomConfiguration ?? "{}";
            var id = typeof(RenvolorStateRetentionPlugIn).GUID;
            var typed = cfg;
            // The first call sends no token and does not confirm. If the response holds a token,
            // the same replacement is sent again with confirmation and that token. If it holds
            // none, no second call is made.
            var confirm = (await PluginOperations.ReplaceFromPanelAsync(id, typed, json, false, null, cancellationToken: default).ConfigureAwait(true))["confirmationToken"]?.GetValue<string>();
            if (confirm != null)
                await PluginOperations.ReplaceFromPanelAsync(id, typed, json, true, confirm, cancellationToken: default).ConfigureAwait(true);

            // Re-reads the stored active flag so SetActiveAsync is only called when the form's
            // toggle differs from it.
            var (_, current, _) = await PlugInSettings
                .ReadStoredAsync<RenvolorStateRetentionConfiguration>(
                    PersistenceContextProvider,
                    typeof(RenvolorStateRetentionPlugIn), default)
                .ConfigureAwait(true);
            if (current != _isActive)
            {
                confirm = (await PluginOperations.SetActiveAsync(id, _isActive, false, null, cancellationToken: default).ConfigureAwait(true))["confirmationToken"]?.GetValue<string>();
                if (confirm != null)
                    await PluginOperations.SetActiveAsync(id, _isActive, true, confirm, cancellationToken: default).ConfigureAwait(true);
            }

            ToastService.ShowSuccess(L("Saved retention settings.", "Đã lưu cài đặt lưu trữ."));
            await LoadAsync().ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving State Retention settings.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isSaving = false;
        }
    }

    private async Task ArchiveNowAsync()
    {
        var cfg = _configuration;
        if (cfg is null)
        {
            return;
        }
        var plugin = new RenvolorStateRetentionPlugIn { Configuration = cfg };
        // Archives with the configuration now in the form, which may be unsaved, using the current
        // UTC time; the moved count feeds the toast.
        var moved = plugin.ArchiveNow(DateTime.UtcNow);
        ToastService.ShowSuccess(L($"Archived {moved} expired row(s).", $"Đã chuyển lưu trữ {moved} dòng cũ."));
        await LoadAsync().ConfigureAwait(true);
    }
}
