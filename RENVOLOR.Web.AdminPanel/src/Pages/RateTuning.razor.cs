/*
 * Admin page that loads the stored rate-tuning plug-in settings and active flag into a detached
 * copy for the form to edit, then writes them back. LoadAsync runs once from OnInitializedAsync.
 * ResetClassRates changes only the local copy. SaveAsync clamps each field to its range and writes
 * the configuration through a preview-then-apply exchange, then does the same for the active flag
 * only when it differs from the stored one. Status fields and toasts report the outcome, while
 * _isLoading and _isSaving flag work in progress.
 */
namespace RENVOLOR.Web.AdminPanel.Pages;

using RENVOLOR.GameLogic.PlugIns.GameplayRules;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using System.Globalization;
using System.Text.Json;

/// <summary>
/// Represents a Razor page for configuring global rate tuning and class balance overrides.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
public partial class RateTuning : ComponentBase
{
    /// <summary>
    /// Gets or sets the persistence context provider.
    /// </summary>
    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; }

    /// <summary>
    /// Gets or sets the plug-in write operations.
    /// </summary>
    [Inject]
    private PluginWriteOperations PluginOperations { get; set; }

    /// <summary>
    /// Gets or sets the toast notification service.
    /// </summary>
    [Inject]
    private Web.Shared.Components.Toast.IToastService ToastService { get; set; }

    /// <summary>
    /// Gets or sets the logger.
    /// </summary>
    [Inject]
    private ILogger<RateTuning> Logger { get; set; }

    /// <summary>
    /// Stays null until LoadAsync succeeds; while null, ResetClassRates and SaveAsync return
    /// without doing anything.
    /// </summary>
    private RateTuningConfiguration _configuration;
    /// <summary>
    /// Desired activation state; SaveAsync compares it with the freshly stored state and sends a
    /// change only when they differ.
    /// </summary>
    private bool _isActive;
    private bool _isSaving;
    /// <summary>
    /// Starts true so loading is flagged from construction until the finally block in LoadAsync
    /// clears it.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Set from the UI culture at start and changeable through SetLanguage; L picks each text by
    /// this flag.
    /// </summary>
    private bool _isVi;
    private string _statusMessage;
    private bool _statusIsError;

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // For example, a culture such as vi-VN gives "vi" and selects Vietnamese; every other
        // culture selects English.
        this._isVi = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
        await this.LoadAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Returns the text for the active language.
    /// </summary>
    /// <param name="en">English text.</param>
    /// <param name="vi">Vietnamese text.</param>
    /// <returns>The text for the active language.</returns>
    private string L(string en, string vi) => this._isVi ? vi : en;

    /// <summary>
    /// Switches the bilingual copy rendered on this page.
    /// </summary>
    /// <param name="vi">True when Vietnamese text should be shown.</param>
    private void SetLanguage(bool vi) => this._isVi = vi;

    /// <summary>
    /// Resets every class multiplier back to the standard one hundred percent.
    /// </summary>
    private void ResetClassRates()
    {
        if (this._configuration is null)
            return;

        // Replaces the whole list with defaults in the local copy only; nothing is persisted until
        // SaveAsync runs.
        this._configuration.ClassDamageRates = RateTuningConfiguration.CreateDefaultClassRates();
        this._statusIsError = false;
        this._statusMessage = this.L(
            "Class damage multipliers reset to 100% (click Save to apply).",
            "Đã đặt lại tỉ lệ sát thương các phái về 100% (nhấn Lưu để áp dụng).");
    }

    private async Task LoadAsync()
    {
        this._isLoading = true;
        try
        {
            (_, bool isActive, RateTuningConfiguration? configuration) = await PlugInSettings.ReadStoredAsync<RateTuningConfiguration>(
                this.PersistenceContextProvider,
                typeof(RateTuningPlugIn), default).ConfigureAwait(true);

            this._isActive = isActive;
            // With nothing stored, a default-constructed configuration is used instead.
            configuration ??= new RateTuningConfiguration();

            // Clone so the form edits a detached copy, not the shared model instance.
            RateTuningConfiguration clone = JsonSerializer.Deserialize<RateTuningConfiguration>(JsonSerializer.Serialize(configuration)) ?? new RateTuningConfiguration();
            // An empty list after cloning is refilled with the default class entries so the form
            // has rows to edit.
            if (clone.ClassDamageRates.Count == 0)
                clone.ClassDamageRates = RateTuningConfiguration.CreateDefaultClassRates();

            this._configuration = clone;
        }
        catch (Exception ex)
        {
            // On failure _configuration keeps its previous value, which is null on the first load.
            this.Logger.LogError(ex, "Error loading RateTuning configuration.");
            this._statusIsError = true;
            this._statusMessage = ex.Message;
            this.ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Runs whether or not reading succeeded, so the loading flag never stays set.
            this._isLoading = false;
        }
    }

    private async Task SaveAsync()
    {
        if (this._configuration is null)
            return;

        this._isSaving = true;
        this._statusMessage = null;
        this._statusIsError = false;

        try
        {
            // Same instance as _configuration, so the clamped values also replace what the form
            // shows.
            RateTuningConfiguration cfg = this._configuration;
            cfg.SoulSuccessRatePercent = Math.Clamp(cfg.SoulSuccessRatePercent, 0, 100);
            cfg.SoulLuckBonusPercent = Math.Clamp(cfg.SoulLuckBonusPercent, 0, 100);
            cfg.LifeSuccessRatePercent = Math.Clamp(cfg.LifeSuccessRatePercent, 0, 100);
            // Examples: MaxLifeOptionLevel 0 becomes 1, BroadcastMinChaosMixLevel 20 becomes 15
            // and ZenDropMultiplierPercent 5 becomes 10.
            cfg.MaxLifeOptionLevel = Math.Clamp(cfg.MaxLifeOptionLevel, 1, 7);
            cfg.BroadcastMinChaosMixLevel = Math.Clamp(cfg.BroadcastMinChaosMixLevel, 10, 15);
            cfg.ZenDropMultiplierPercent = Math.Clamp(cfg.ZenDropMultiplierPercent, 10, 1000);
            foreach (ClassDamageRateEntry entry in cfg.ClassDamageRates)
            {
                // Each class entry is bounded to 10 through 500 percent, so 600 becomes 500 and 0
                // becomes 10.
                entry.PvpDamagePercent = Math.Clamp(entry.PvpDamagePercent, 10, 500);
                entry.PvmDamagePercent = Math.Clamp(entry.PvmDamagePercent, 10, 500);
            }

            RENVOLOR.PlugIns.PlugInConfiguration descriptor = new();
            descriptor.SetConfiguration(cfg);
            // Falls back to an empty JSON object when the descriptor yields no custom
            // configuration.
            string? json = descriptor.CustomConfiguration ?? "{}";
            Guid id = typeof(RateTuningPlugIn).GUID;

            // The first call, with apply false and no token, returns a preview; the write is
            // applied only when that preview carries a confirmationToken, which is passed back on
            // the second call.
            System.Text.Json.Nodes.JsonObject preview = await this.PluginOperations.ReplaceFromPanelAsync(id, cfg, json, apply: false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true);
            string? token = preview["confirmationToken"]?.GetValue<string>();
            if (token is not null)
                await this.PluginOperations.ReplaceFromPanelAsync(id, cfg, json, apply: true, confirmationToken: token, cancellationToken: default).ConfigureAwait(true);

            (_, bool currentlyActive, _) = await PlugInSettings.ReadStoredAsync<RateTuningConfiguration>(
                this.PersistenceContextProvider,
                typeof(RateTuningPlugIn), default).ConfigureAwait(true);
            // The stored state is read again after the write, and the activation change uses the
            // same preview-then-apply exchange.
            if (currentlyActive != this._isActive)
            {
                System.Text.Json.Nodes.JsonObject activatePreview = await this.PluginOperations.SetActiveAsync(id, this._isActive, apply: false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true);
                string? activateToken = activatePreview["confirmationToken"]?.GetValue<string>();
                if (activateToken is not null)
                    await this.PluginOperations.SetActiveAsync(id, this._isActive, apply: true, confirmationToken: activateToken, cancellationToken: default).ConfigureAwait(true);
            }

            // Reached whenever no call above threw, including when a preview returned no token.
            this._statusMessage = this.L("Rate tuning settings saved.", "Đã lưu cài đặt tỉ lệ & cân bằng.");
            this.ToastService.ShowSuccess(this._statusMessage);
        }
        catch (Exception ex)
        {
            this.Logger.LogError(ex, "Error saving RateTuning configuration.");
            // The clamped values stay in the form, so the user can retry the save without
            // re-entering them.
            this._statusIsError = true;
            this._statusMessage = ex.Message;
            this.ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Cleared on success and on failure alike.
            this._isSaving = false;
        }
    }
}
