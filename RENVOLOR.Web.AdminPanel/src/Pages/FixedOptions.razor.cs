/*
 * Backs an admin page that reads the stored fixed item options plug-in configuration, lets the
 * user edit its rules and active flag in memory, and writes them back. LoadAsync keeps a JSON deep
 * copy of the stored object, so edits stay local until SaveAsync. SaveAsync normalizes every rule
 * and sends the configuration in two steps: a call with apply false that may return a confirmation
 * token, then an apply call carrying that token. It does the same for the active flag only when
 * the stored flag differs, then reloads. Page text is picked between English and Vietnamese
 * through L.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.PlugIns.FixedItemOptions;
using RENVOLOR.Network;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Page for configuring <c>FixedItemOptionsPlugIn</c> guaranteed Skill/Luck pins on dropped items.
/// </summary>
[Authorize]
public partial class FixedOptions
{
    private FixedItemOptionsConfiguration? _configuration;
    private bool _isActive;
    private bool _isLoading = true;
    private bool _isSaving;
    private bool _isVi;

    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;

    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = default!;

    [Inject]
    private IToastService ToastService { get; set; } = default!;

    [Inject]
    private ILogger<FixedOptions> Logger { get; set; } = default!;

    protected override Task OnInitializedAsync()
    {
        // The starting language follows the current UI culture; SetLanguage can switch it
        // afterwards.
        _isVi = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            .Equals("vi", StringComparison.OrdinalIgnoreCase);
        return LoadAsync();
    }

    /// <summary>
    /// Returns the Vietnamese text when _isVi is set, otherwise the English text.
    /// </summary>
    private string L(string en, string vi) => _isVi ? vi : en;

    private void SetLanguage(bool vi)
    {
        _isVi = vi;
    }

    // ─── Rule helpers ───────────────────────────────────────────────────────

    private void AddRule()
    {
        // Does nothing until a load has produced a configuration; a failed first load leaves it
        // null.
        if (_configuration is null)
        {
            return;
        }

        // The number comes from the current count, so with three rules the new one is rule_4 /
        // Rule 4; it is not checked against existing Ids.
        int n = _configuration.Rules.Count + 1;
        _configuration.Rules.Add(new FixedItemOptionRule
        {
            Id = $"rule_{n}",
            Enabled = true,
            Label = $"Rule {n}",
            ItemGroup = 0,
            ItemNumber = -1,
            SourceFilter = "box_event",
            PinLuck = true
        });
    }

    private void RemoveRule(int index)
    {
        // Out-of-range indexes are ignored rather than thrown.
        if (_configuration is null || index < 0 || index >= _configuration.Rules.Count)
        {
            return;
        }

        _configuration.Rules.RemoveAt(index);
    }

    private void RestoreDefaults()
    {
        if (_configuration is null)
        {
            return;
        }

        // Replaces only the rule list; the active flag stays as it is and nothing is stored until
        // SaveAsync.
        _configuration.Rules = FixedItemOptionsConfiguration.CreateDefaultRules();
        ToastService.ShowSuccess(
            L("Starter fixed option rules restored (click Save to apply).",
                "Đã khôi phục quy tắc mẫu (bấm Lưu để áp dụng)."),
            null);
    }

    // ─── Load / Save ─────────────────────────────────────────────────────────

    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            // The first tuple element is discarded; the second is the stored enabled flag and the
            // config may be null when nothing is stored yet.
            var (_, enabled, config) = await PlugInSettings.ReadStoredAsync<FixedItemOptionsConfiguration>(
                    PersistenceContextProvider, typeof(FixedItemOptionsPlugIn))
                .ConfigureAwait(true);

            _isActive = enabled;
            config ??= new FixedItemOptionsConfiguration();
            // Serializing and deserializing yields a separate copy, so page edits never change the
            // object returned from storage.
            _configuration = JsonSerializer.Deserialize<FixedItemOptionsConfiguration>(
                JsonSerializer.Serialize(config)) ?? new FixedItemOptionsConfiguration();
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error loading Fixed Item Options configuration.");
            // On failure _configuration keeps its previous value.
            ToastService.ShowError(ex.Message, null);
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
        {
            return;
        }

        _isSaving = true;
        try
        {
            // Copies the page toggle into the configuration itself, so the stored JSON carries the
            // same flag.
            cfg.Enabled = _isActive;
            foreach (var rule in cfg.Rules)
            {
                // A blank Id gets the first 8 hex characters of a new GUID; other Ids are only
                // trimmed.
                rule.Id = string.IsNullOrWhiteSpace(rule.Id) ? Guid.NewGuid().ToString("N")[..8] : rule.Id.Trim();
                rule.Label = (rule.Label ?? string.Empty).Trim();
                rule.SourceFilter = FixedItemOptionsEngine.NormalizeSourceFilter(rule.SourceFilter);
                // Caps out-of-range values: MinLevel 20 becomes 15, MinOptionLevel 9 becomes 7,
                // MinExcellentCount -1 becomes 0, and ForcedExcellentBits 70 becomes 63.
                rule.MinLevel = Math.Min((byte)15, rule.MinLevel);
                rule.MinOptionLevel = Math.Min((byte)7, rule.MinOptionLevel);
                rule.MinExcellentCount = Math.Clamp(rule.MinExcellentCount, 0, 6);
                rule.ForcedExcellentBits = Math.Clamp(rule.ForcedExcellentBits, 0, 63);
            }

            var pluginConfiguration = new PlugInConfiguration();
            pluginConfiguration.SetConfiguration(cfg);
            // Falls back to an empty JSON object when the plug-in configuration produced no text.
            string json = pluginConfiguration.CustomConfiguration ?? "{}";
            var pluginId = typeof(FixedItemOptionsPlugIn).GUID;
            var response = await PluginOperations.ReplaceFromPanelAsync(
                    pluginId, cfg, json, apply: false, confirmationToken: null).ConfigureAwait(true);
            // Without a token the apply call is skipped and nothing more is sent for the
            // configuration.
            string? token = response["confirmationToken"]?.GetValue<string>();
            if (token is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(
                        pluginId, cfg, json, apply: true, confirmationToken: token)
                    .ConfigureAwait(true);
            }

            // Reads storage again so the active flag is only changed when Item2, the stored
            // enabled flag, differs from the page toggle.
            var stored = await PlugInSettings.ReadStoredAsync<FixedItemOptionsConfiguration>(
                    PersistenceContextProvider, typeof(FixedItemOptionsPlugIn))
                .ConfigureAwait(true);
            if (stored.Item2 != _isActive)
            {
                var active = await PluginOperations.SetActiveAsync(
                        pluginId, _isActive, apply: false, confirmationToken: null)
                    .ConfigureAwait(true);
                string? activeToken = active["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await PluginOperations.SetActiveAsync(
                            pluginId, _isActive, apply: true, confirmationToken: activeToken)
                        .ConfigureAwait(true);
                }
            }

            ToastService.ShowSuccess(
                L("Fixed item options saved.", "Đã lưu cài đặt cố định dòng trang bị."), null);
            // Reloading replaces _configuration and _isActive with what storage now holds.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException ex)
        {
            // Operation errors are shown as toasts without logging; any other exception is logged
            // first.
            ToastService.ShowError(ex.Message, null);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving Fixed Item Options settings.");
            ToastService.ShowError(ex.Message, null);
        }
        finally
        {
            _isSaving = false;
        }
    }
}
