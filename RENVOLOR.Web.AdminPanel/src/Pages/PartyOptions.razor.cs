/*
 * Blazor admin page that loads the stored Party Options plug-in configuration and active flag,
 * lets an administrator edit a separate copy of it, and writes changes back through
 * preview-then-confirm operations. LoadAsync fills the form fields, the hunting-spot text and the
 * party ad list. SaveAsync parses the spot text, replaces the configuration, changes activation
 * only when it differs from what is stored, then reloads. The _isLoading and _isSaving flags are
 * reset in finally blocks, so they are cleared even when an error occurs.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.GameLogic.PlugIns.PartyOptions;

#endregion

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Party Options settings: password party joins, Auto-Party spots, and live listings.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
public partial class PartyOptions : ComponentBase
{
    /// <summary>
    /// Returns the Vietnamese text when the current UI culture's two-letter language is "vi" (in
    /// any letter case); otherwise returns the English text.
    /// </summary>
    private static string L(string en, string vi)
        => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    [Inject] private PluginWriteOperations PluginOperations { get; set; } = null!;

    [Inject] private IToastService ToastService { get; set; } = null!;

    [Inject] private ILogger<PartyOptions> Logger { get; set; } = null!;

    /// <summary>
    /// Working copy bound to the form. It stays null until a load succeeds, and SaveAsync does
    /// nothing while it is null.
    /// </summary>
    private PartyOptionsConfiguration? _configuration;
    private IReadOnlyList<PartyAdSnapshot> _ads = Array.Empty<PartyAdSnapshot>();
    /// <summary>
    /// Hunting spots as the user types them, separated by commas. The text becomes a list only on
    /// save.
    /// </summary>
    private string _spotsText = string.Empty;

    private bool _isLoading = true;
    private bool _isActive;
    private bool _isSaving;

    protected override Task OnInitializedAsync() => LoadAsync();

    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            (_, var active, var config) = await PlugInSettings
                .ReadStoredAsync<PartyOptionsConfiguration>(PersistenceContextProvider, typeof(PartyOptionsPlugIn), default)
                .ConfigureAwait(true);
            _isActive = active;
            config ??= new PartyOptionsConfiguration();
            // Round-tripping through JSON gives the form its own instance, so edits do not change
            // the object read from storage.
            var editor = JsonSerializer.Deserialize<PartyOptionsConfiguration>(JsonSerializer.Serialize(config))
                         ?? new PartyOptionsConfiguration();
            _configuration = editor;
            _spotsText = string.Join(", ", editor.HuntingSpots);
            // Ads come from a store opened by the configured file name.
            var store = PartyOptionsStore.Open(editor.FileName);
            _ads = store.ReadAds();
        }
        catch (Exception ex)
        {
            // Load failures are logged and shown as a toast. Fields set before the error keep
            // their values.
            Logger.LogError(ex, "Error loading Party Options.");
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
        if (cfg is null)
            return;

        // Splits on commas and semicolons, trims entries, drops empty ones and keeps the first
        // spelling of case-insensitive duplicates. For example, "A; b , a,,C" becomes ["A", "b",
        // "C"].
        cfg.HuntingSpots = (_spotsText ?? string.Empty)
            .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToList();

        _isSaving = true;
        try
        {
            // Wrapping the configuration in PlugInConfiguration produces its JSON form. "{}" is
            // used when that form is null.
            var wrapper = new PlugInConfiguration();
            wrapper.SetConfiguration(cfg);
            var configurationJson = wrapper.CustomConfiguration ?? "{}";
            var pluginId = typeof(PartyOptionsPlugIn).GUID;

            // The first call passes false and may return a confirmationToken. Only when a token
            // comes back is the call repeated with true and that token.
            var preview = await PluginOperations
                .ReplaceFromPanelAsync(pluginId, cfg, configurationJson, false, confirmationToken: null, cancellationToken: default)
                .ConfigureAwait(true);
            var token = preview["confirmationToken"]?.GetValue<string>();
            if (token is not null)
                await PluginOperations
                    .ReplaceFromPanelAsync(pluginId, cfg, configurationJson, true, token, cancellationToken: default)
                    .ConfigureAwait(true);

            // Re-reads storage so the active-flag comparison uses the persisted state.
            var stored = await PlugInSettings
                .ReadStoredAsync<PartyOptionsConfiguration>(PersistenceContextProvider, typeof(PartyOptionsPlugIn), default)
                .ConfigureAwait(true);

            // Item2 is the stored active flag. Activation uses the same preview/confirm pair, and
            // only when the page's value differs.
            if (stored.Item2 != _isActive)
            {
                var activeToken = (await PluginOperations
                    .SetActiveAsync(pluginId, _isActive, false, confirmationToken: null, cancellationToken: default)
                    .ConfigureAwait(true))["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                    await PluginOperations
                        .SetActiveAsync(pluginId, _isActive, true, activeToken, cancellationToken: default)
                        .ConfigureAwait(true);
            }

            ToastService.ShowSuccess(L("Saved Party Options.", "Đã lưu cài đặt Tổ đội."));
            // Reloading refreshes the form copy, the spot text and the ads from storage.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException ex)
        {
            // Admin operation errors are shown without logging. Other exceptions are logged as
            // well.
            ToastService.ShowError(ex.Message);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving Party Options.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isSaving = false;
        }
    }
}
