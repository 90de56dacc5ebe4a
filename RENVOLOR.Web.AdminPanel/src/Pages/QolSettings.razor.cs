/*
 * Blazor admin page for editing the QoL plug-in's stored configuration and its active flag. On
 * start it reads the stored settings, keeps a separate copy to edit, and takes a snapshot of the
 * plug-in's state from its store file. Saving tidies the input and then runs each change in two
 * steps: a preview call returns a confirmation token, and a second call with apply set uses that
 * token. The active flag is sent only when it differs from the value stored in the database.
 */
using System.Globalization;
using System.Linq;
using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns.Qol;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Panel to configure QoL commands (/requests, /srvinfo, /mine).
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
public partial class QolSettings : ComponentBase
{
    /// <summary>
    /// Separate editable instance built by the JSON round trip in LoadAsync; null until a load
    /// succeeds, and SaveAsync does nothing while it is null.
    /// </summary>
    private QolConfiguration? _configuration;
    private QolState _state = new();

    private bool _isActive;
    private bool _isLoading = true;
    private bool _isSaving;
    private bool _isVi;
    /// <summary>
    /// Free-text form of the allowed map numbers, shown in the page; it is parsed back into numbers
    /// only during SaveAsync.
    /// </summary>
    private string _allowedMapsText = "0, 2, 3";

    private string? _statusMessage;
    private bool _statusIsError;

    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = null!;

    [Inject]
    private IToastService ToastService { get; set; } = null!;

    [Inject]
    private ILogger<QolSettings> Logger { get; set; } = null!;

    #region Lifecycle

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // Picks Vietnamese only when the UI culture's two-letter code is "vi"; SetLanguage can
        // change this later.
        _isVi = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
        await LoadAsync().ConfigureAwait(true);
    }

    #endregion

    #region Localization

    /// <summary>
    /// Returns the English or the Vietnamese text, depending on the current language flag.
    /// </summary>
    private string L(string en, string vi) => _isVi ? vi : en;

    private void SetLanguage(bool vi)
    {
        _isVi = vi;
    }

    #endregion

    private void ReloadState()
    {
        // Uses a fresh configuration's default file name when nothing is loaded or the stored name
        // is blank.
        var fileName = string.IsNullOrWhiteSpace(_configuration?.FileName) ? new QolConfiguration().FileName : _configuration!.FileName;
        _state = QolStore.Open(fileName).Snapshot();
    }

    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            var (_, isActive, config) = await PlugInSettings.ReadStoredAsync<QolConfiguration>(PersistenceContextProvider, typeof(RENVOLOR.GameLogic.PlugIns.Qol.QolPlugIn), default).ConfigureAwait(true);
            _isActive = isActive;
            config ??= new QolConfiguration();
            // The serialize-then-deserialize round trip gives a new object, so edits do not touch
            // the instance that was read.
            _configuration = JsonSerializer.Deserialize<QolConfiguration>(JsonSerializer.Serialize(config)) ?? new QolConfiguration();
            // A list such as [0, 2, 3] becomes "0, 2, 3".
            _allowedMapsText = string.Join(", ", _configuration.MiningAllowedMapNumbers);
            ReloadState();
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error loading QolSettings configuration.");
            _statusIsError = true;
            _statusMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Clears the loading flag on both success and failure.
            _isLoading = false;
        }
    }

    private async Task SaveAsync()
    {
        var cfg = _configuration;
        if (cfg is null)
        {
            return;
        }

        _isSaving = true;
        _statusMessage = null;
        _statusIsError = false;

        try
        {
            // Keeps the cooldown within 1 to 3600 seconds: 0 becomes 1 and 5000 becomes 3600.
            cfg.MiningCooldownSeconds = Math.Clamp(cfg.MiningCooldownSeconds, 1, 3600);

            // Splits on commas, semicolons and spaces and silently drops anything that is not a
            // valid short, then removes duplicates. For example, "0; 2,x 2" gives [0, 2]; empty
            // text gives an empty list. This changes the loaded configuration before anything is
            // stored.
            cfg.MiningAllowedMapNumbers = _allowedMapsText
                .Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(s => short.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : (short?)null)
                .Where(n => n.HasValue)
                .Select(n => n!.Value)
                .Distinct()
                .ToList();

            var pluginCfg = new PlugIns.PlugInConfiguration();
            pluginCfg.SetConfiguration(cfg);
            // The configuration's serialized JSON is sent as the declared JSON, with "{}" used
            // when serialization yields null.
            var declaredJson = pluginCfg.CustomConfiguration ?? "{}";

            var pluginIdForUpdate = typeof(RENVOLOR.GameLogic.PlugIns.Qol.QolPlugIn).GUID;
            // Preview call, with apply false and no token, that returns the confirmation token the
            // apply call needs.
            var updatePreview = await PluginOperations
                .ReplaceFromPanelAsync(pluginIdForUpdate, cfg, declaredJson, apply: false, confirmationToken: null, cancellationToken: default)
                .ConfigureAwait(true);
            var updateToken = updatePreview["confirmationToken"]?.GetValue<string>();
            // Without a token the replace step is not applied.
            if (updateToken is not null)
            {
                await PluginOperations
                    .ReplaceFromPanelAsync(pluginIdForUpdate, cfg, declaredJson, apply: true, confirmationToken: updateToken, cancellationToken: default)
                    .ConfigureAwait(true);
            }

            // Reads the stored active flag again so the toggle runs only when it differs from the
            // page's checkbox.
            var (_, activeInDb, _) = await PlugInSettings.ReadStoredAsync<QolConfiguration>(PersistenceContextProvider, typeof(RENVOLOR.GameLogic.PlugIns.Qol.QolPlugIn), default).ConfigureAwait(true);
            if (activeInDb != _isActive)
            {
                // Same preview-then-apply pattern as the configuration update.
                var togglePreview = await PluginOperations
                    .SetActiveAsync(pluginIdForUpdate, _isActive, apply: false, confirmationToken: null, cancellationToken: default)
                    .ConfigureAwait(true);
                var toggleToken = togglePreview["confirmationToken"]?.GetValue<string>();
                if (toggleToken is not null)
                {
                    await PluginOperations
                        .SetActiveAsync(pluginIdForUpdate, _isActive, apply: true, confirmationToken: toggleToken, cancellationToken: default)
                        .ConfigureAwait(true);
                }
            }

            _statusMessage = L("QoL settings saved.", "Đã lưu cài đặt QoL.");
            ToastService.ShowSuccess(_statusMessage);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving QolSettings configuration.");
            _statusIsError = true;
            _statusMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Clears the saving flag whether the save succeeded or threw.
            _isSaving = false;
        }
    }
}
