/*
 * Admin page for editing the stored settings of the talisman plug-in: the lists of talismans and
 * stat consumables, plus whether the plug-in is active. LoadAsync reads the stored settings into a
 * private copy that the add and remove handlers edit in place. SaveAsync clamps that copy and
 * writes it through a two-step preview-then-confirm operation. It then toggles the active flag the
 * same way if it differs from storage, and reloads so the page shows what was stored.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.PlugIns.Talismans;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

public partial class Talismans : ComponentBase
{
    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = null!;
    [Inject] private IToastService ToastService { get; set; } = null!;
    [Inject] private ILogger<Talismans> Logger { get; set; } = null!;

    private bool _isLoading = true;
    private TalismanConfiguration? _configuration;
    private bool _isActive;
    private bool _isSaving;
    /// <summary>
    /// Picks the text that L returns; it starts from the UI culture and SetLanguage can change it.
    /// </summary>
    private bool _isVi;

    protected override Task OnInitializedAsync()
    {
        _isVi = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            .Equals("vi", StringComparison.OrdinalIgnoreCase);
        return LoadAsync();
    }

    private string L(string en, string vi) => _isVi ? vi : en;

    private void SetLanguage(bool vi)
    {
        _isVi = vi;
    }

    private void AddTalisman()
    {
        // While the configuration is null, before loading or after a failed first load, adding
        // does nothing.
        if (_configuration == null) return;
        _configuration.Talismans.Add(new TalismanDefinitionConfig
        {
            ItemGroup = 13,
            ItemNumber = 82,
            NameEn = "New Talisman",
            NameVi = "Bùa Mới",
            BonusDamage = 15,
            BonusDefense = 15,
        });
    }

    private void RemoveTalisman(int index)
    {
        // An index outside the list is ignored rather than throwing.
        if (_configuration != null && index >= 0 && index < _configuration.Talismans.Count)
            _configuration.Talismans.RemoveAt(index);
    }

    private void AddConsumable()
    {
        if (_configuration == null) return;
        _configuration.StatConsumables.Add(new StatConsumableDefinitionConfig
        {
            ItemGroup = 14,
            ItemNumber = 92,
            NameEn = "New Stat Scroll",
            NameVi = "Sách Tiềm Năng Mới",
            PointsPerUse = 10,
            TargetBucket = "levelUpPoints",
        });
    }

    private void RemoveConsumable(int index)
    {
        if (_configuration != null && index >= 0 && index < _configuration.StatConsumables.Count)
            _configuration.StatConsumables.RemoveAt(index);
    }

    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            var data = await PlugInSettings.ReadStoredAsync<TalismanConfiguration>(
                PersistenceContextProvider,
                typeof(TalismanPlugIn), default);
            _isActive = data.IsActive;
            var cfg = data.Options ?? new TalismanConfiguration();
            // The serialize and deserialize round trip builds a new object, so edits on the page
            // change it and not the Options instance returned by the read.
            _configuration = JsonSerializer.Deserialize<TalismanConfiguration>(
                JsonSerializer.Serialize(cfg)) ?? new TalismanConfiguration();
        }
        catch (Exception ex)
        {
            // On failure _configuration keeps its previous value, which is null on the first load,
            // so the editing and save handlers do nothing.
            Logger.LogError(ex, "Error loading Talismans configuration.");
            ToastService.ShowError(ex.Message);
        }
        finally { _isLoading = false; }
    }

    private async Task SaveAsync()
    {
        var cfg = _configuration;
        if (cfg == null) return;
        _isSaving = true;
        try
        {
            // For example, 0 becomes 1 and 2_000_000 becomes 1_000_000.
            cfg.GlobalStatPointsCap = Math.Clamp(cfg.GlobalStatPointsCap, 1, 1_000_000);
            foreach (var t in cfg.Talismans)
            {
                // For example, a MaxStacks of 100 is stored as 64 and one of 0 as 1; the bonus
                // fields below only lose negative values, which become 0.
                t.MaxStacks = Math.Clamp(t.MaxStacks, 1, 64);
                t.BonusExpPercent = Math.Max(0, t.BonusExpPercent);
                t.BonusZenPercent = Math.Max(0, t.BonusZenPercent);
                t.BonusDamage = Math.Max(0, t.BonusDamage);
                t.BonusDefense = Math.Max(0, t.BonusDefense);
                t.BonusMaxHp = Math.Max(0, t.BonusMaxHp);
                t.BonusAttackSpeed = Math.Max(0, t.BonusAttackSpeed);
                t.CriticalChancePercent = Math.Max(0, t.CriticalChancePercent);
            }

            foreach (var sc in cfg.StatConsumables)
            {
                sc.PointsPerUse = Math.Clamp(sc.PointsPerUse, 1, 10_000);
                // The bucket name is passed through TalismanEngine.NormalizeBucket, so the stored
                // value can differ from what was typed.
                sc.TargetBucket = TalismanEngine.NormalizeBucket(sc.TargetBucket);
            }

            var pi = new PlugInConfiguration();
            pi.SetConfiguration(cfg);
            // The configuration's JSON text is sent alongside the object, with "{}" when
            // SetConfiguration leaves it null.
            var json = pi.CustomConfiguration ?? "{}";
            var plugInId = typeof(TalismanPlugIn).GUID;

            // The first call passes false and reads a confirmationToken from its response. Only
            // when a token comes back is the second call made, with true and that token. Without a
            // token the replace is not repeated.
            var previewToken = (await PluginOperations.ReplaceFromPanelAsync(plugInId, cfg, json, false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true))[
                "confirmationToken"]?.GetValue<string>();
            if (previewToken != null)
                await PluginOperations.ReplaceFromPanelAsync(plugInId, cfg, json, true, previewToken, cancellationToken: default).ConfigureAwait(true);

            // The active flag is re-read from storage so the toggle runs only when the checkbox
            // differs from the stored state.
            var current = await PlugInSettings.ReadStoredAsync<TalismanConfiguration>(
                PersistenceContextProvider,
                typeof(TalismanPlugIn), default).ConfigureAwait(true);
            if (current.IsActive != _isActive)
            {
                var toggleToken = (await PluginOperations.SetActiveAsync(
                        plugInId, _isActive, false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true))["confirmationToken"]?.GetValue<string>();
                if (toggleToken != null)
                    await PluginOperations.SetActiveAsync(plugInId, _isActive, true, toggleToken, cancellationToken: default).ConfigureAwait(true);
            }

            ToastService.ShowSuccess(
                L("Saved Talismans & Stat Consumables settings.", "Đã lưu cài đặt Bùa Hộ Thân & Vật Phẩm Cộng Điểm."));
            // Reloading replaces the edited copy with the stored one, so the clamped values become
            // visible.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException ex)
        {
            // Operation errors are shown to the user without being logged, unlike other exceptions
            // below.
            ToastService.ShowError(ex.Message);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving Talismans settings.");
            ToastService.ShowError(ex.Message);
        }
        finally { _isSaving = false; }
    }
}
