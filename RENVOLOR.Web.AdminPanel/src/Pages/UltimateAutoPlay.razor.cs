/*
 * An admin page that loads the Ultimate Autoplay plug-in's stored settings, lets an administrator
 * change each function's access mode and the plug-in's active flag, and writes both back.
 * LoadAsync fills _isActive and _configuration from storage. The preset methods and the drop-downs
 * change only the in-memory _configuration object. SaveAsync sends the serialized configuration,
 * and then the active flag only if it differs from storage, each through a prepare-then-confirm
 * pair of calls. It then reloads, so the page shows what was stored.
 */
using RENVOLOR.GameLogic.PlugIns.UltimateAutoPlay;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Page for the Ultimate Autoplay settings: the plug-in switch plus an
/// Off / Free / VIP / Higher VIP access mode for each function.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
public partial class UltimateAutoPlay : ComponentBase
{
    [Inject] private IPersistenceContextProvider    PersistenceContextProvider   { get; set; } = null!;
    [Inject] private PluginWriteOperations          PluginOperations             { get; set; } = null!;
    [Inject] private IToastService                  ToastService                 { get; set; } = null!;
    [Inject] private ILogger<UltimateAutoPlay>      Logger                       { get; set; } = null!;

    /// <summary>
    /// Stays true until LoadAsync replaces it with the stored binding flag, which is kept apart
    /// from the configuration's own Enabled property.
    /// </summary>
    private bool                                    _isActive                    = true;
    /// <summary>
    /// Null only until the first LoadAsync finishes, because both its success and failure paths
    /// assign a new object.
    /// </summary>
    private UltimateAutoPlayConfiguration?          _configuration;
    private bool                                    _isLoading                   = true;
    private bool                                    _isSaving;

    protected override Task OnInitializedAsync() => LoadAsync();

    /// <summary>
    /// Returns the Vietnamese text when the current UI culture's two-letter language is "vi" in any
    /// letter case, and the English text otherwise.
    /// </summary>
    private static string L(string en, string vi) =>
        System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            .Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    /// <summary>
    /// The tuple order sets the order of the options in every drop-down.
    /// </summary>
    private static IEnumerable<(UltimateFeatureMode mode, string label)> ModeLabels() =>
    [
        (UltimateFeatureMode.Off, L("Off", "Tắt")),
        (UltimateFeatureMode.Free, L("Free (All)", "Miễn phí")),
        (UltimateFeatureMode.VipOnly, L("VIP (Bronze+)", "VIP (Đồng+)")),
        (UltimateFeatureMode.HigherVipOnly, L("Higher VIP (Silver+)", "VIP Cao cấp (Bạc+)"))
    ];

    /// <summary>Renders the Off / Free / VIP / Higher VIP drop-down for one function.</summary>
    private RenderFragment RenderModeSelect(string id, UltimateFeatureMode current, Action<UltimateFeatureMode> setter) => builder =>
    {
        builder.OpenElement(0, "select");
        builder.AddAttribute(1, "id", id);
        builder.AddAttribute(2, "class", "form-select form-select-sm");
        // The option value is the mode's integer, so the select shows the mode that was current at
        // render time.
        builder.AddAttribute(3, "value", (int)current);
        builder.AddAttribute(4, "title", L("Who may use this function", "Ai được dùng tính năng này"));
        // The handler ignores any value that does not parse as an int or is not a defined
        // UltimateFeatureMode, such as an empty value, and the setter is not called.
        builder.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
        {
            if (int.TryParse(e.Value?.ToString(), out int v) && System.Enum.IsDefined(typeof(UltimateFeatureMode), v))
            {
                setter((UltimateFeatureMode)v);
            }
        }));
        // Each option reuses sequence numbers 6 to 8, and the renderer keeps them apart by their
        // order inside the loop.
        foreach ((UltimateFeatureMode mode, string label) in ModeLabels())
        {
            builder.OpenElement(6, "option");
            builder.AddAttribute(7, "value", (int)mode);
            builder.AddContent(8, label);
            builder.CloseElement();
        }
        builder.CloseElement();
    };

    /// <summary>
    /// Sets SparkleGuide to Free, ExtrasTown to VipOnly and the other seven functions to
    /// HigherVipOnly, and also turns Enabled on; nothing is stored until SaveAsync runs.
    /// </summary>
    private void ApplyRecommendedSplit()
    {
        if (_configuration is null)
        {
            return;
        }

        // Free: core convenience. Extras/Ultimate: VIP 1+ / Higher VIP 2+.
        _configuration.Enabled = true;
        _configuration.SparkleGuide = UltimateFeatureMode.Free;
        _configuration.ExtrasTown = UltimateFeatureMode.VipOnly;
        _configuration.ManaSdPotions = UltimateFeatureMode.HigherVipOnly;
        _configuration.JewelDeposit = UltimateFeatureMode.HigherVipOnly;
        _configuration.TargetPriority = UltimateFeatureMode.HigherVipOnly;
        _configuration.Patrol = UltimateFeatureMode.HigherVipOnly;
        _configuration.Survival = UltimateFeatureMode.HigherVipOnly;
        _configuration.BossFocus = UltimateFeatureMode.HigherVipOnly;
        _configuration.PresetsAndStats = UltimateFeatureMode.HigherVipOnly;
    }

    private void ApplyAllFree() => SetAllModes(UltimateFeatureMode.Free);

    private void ApplyAllHigherVip() => SetAllModes(UltimateFeatureMode.HigherVipOnly);

    /// <summary>
    /// Both ApplyAllFree and ApplyAllHigherVip come here; it does nothing before a configuration
    /// has been loaded.
    /// </summary>
    private void SetAllModes(UltimateFeatureMode mode)
    {
        if (_configuration is null)
        {
            return;
        }

        _configuration.Enabled = true;
        _configuration.SparkleGuide = mode;
        _configuration.ExtrasTown = mode;
        _configuration.ManaSdPotions = mode;
        _configuration.JewelDeposit = mode;
        _configuration.TargetPriority = mode;
        _configuration.Patrol = mode;
        _configuration.Survival = mode;
        _configuration.BossFocus = mode;
        _configuration.PresetsAndStats = mode;
    }

    /// <summary>
    /// SaveAsync also calls this method, so the flag is set again during a save.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;

        try
        {
            (_, bool isActive, UltimateAutoPlayConfiguration? configuration) =
                await API.PlugInSettings.ReadStoredAsync<UltimateAutoPlayConfiguration>(
                    PersistenceContextProvider, typeof(UltimateAutoPlayPlugIn), default);

            _isActive = isActive;
            // If nothing is stored, a default configuration is used so that the page always has an
            // object to edit.
            _configuration = configuration ?? new UltimateAutoPlayConfiguration();
        }
        catch (System.Exception ex)
        {
            Logger.LogError(ex, "Error loading Ultimate Autoplay settings.");
            // A load failure still leaves an editable default configuration, and the error is
            // logged and shown.
            _configuration = new UltimateAutoPlayConfiguration();

            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Runs on success and on failure, so the loading flag is always cleared.
            _isLoading = false;
        }
    }

    private async Task SaveAsync()
    {
        // Copied into a local so that the same object is serialized and sent through both steps.
        var cfg = _configuration;
        if (cfg is null)
        {
            return;
        }

        _isSaving = true;

        try
        {
            var customConfiguration = new PlugInConfiguration();
            customConfiguration.SetConfiguration(cfg);
            // Falls back to an empty JSON object when serialization yields no text.
            string json = customConfiguration.CustomConfiguration ?? "{}";
            // The plug-in is identified by its type's GUID for both the configuration call and the
            // active-flag call.
            System.Guid pluginId = typeof(UltimateAutoPlayPlugIn).GUID;

            // Two-step confirmation: prepare, then confirm with the returned token.
            var prepareResult = await PluginOperations.ReplaceFromPanelAsync(
                pluginId, cfg, json, apply: false, confirmationToken: null, cancellationToken: default);
            // A result without a confirmationToken entry gives null, and the apply call below is
            // then skipped.
            string? token = prepareResult["confirmationToken"]?.GetValue<string>();
            if (token is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(pluginId, cfg, json, apply: true,
                    confirmationToken: token, cancellationToken: default);
            }

            // Binding-table isActive is separate from the JSON configuration.
            var (_, persistedActive, _) = await API.PlugInSettings.ReadStoredAsync<UltimateAutoPlayConfiguration>(
                PersistenceContextProvider, typeof(UltimateAutoPlayPlugIn), default);
            // Compares against the stored flag, not the flag that was loaded earlier, so the
            // active-flag calls run only when a change is needed.
            if (persistedActive != _isActive)
            {
                var activeResult = await PluginOperations.SetActiveAsync(pluginId, _isActive, apply: false, confirmationToken: null, cancellationToken: default);
                string? activeToken = activeResult["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await PluginOperations.SetActiveAsync(pluginId, _isActive, apply: true,
                        confirmationToken: activeToken, cancellationToken: default);
                }
            }

            // Reloads from storage so the page shows the persisted values rather than the edited
            // ones.
            await LoadAsync();
            ToastService.ShowSuccess(L("Saved Ultimate Autoplay settings.", "Đã lưu cài đặt Autoplay Toàn Diện."));
        }
        catch (AdminOperationException ex)
        {
            // Operation errors are shown to the user without being logged, while all other
            // exceptions below are logged and shown.
            ToastService.ShowError(ex.Message);
        }
        catch (System.Exception ex)
        {
            Logger.LogError(ex, "Error saving Ultimate Autoplay settings.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Cleared on every path, including when an exception is thrown.
            _isSaving = false;
        }
    }
}
