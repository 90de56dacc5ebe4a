/*
 * Blazor admin page that edits the Combining Leftovers plug-in's stored configuration and active
 * flag, and shows the current season cap and recent log entries. LoadAsync fills the page fields
 * from persistence and the leftovers store. SaveAsync writes the configuration, then the active
 * flag, each through a preview call followed by a confirmed apply, and then calls LoadAsync again
 * so the page shows what was stored.
 */
using System.Globalization;
using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns.CombiningLeftovers;
using RENVOLOR.GameLogic.PlugIns.SeasonPlan;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>Admin editor for Combining Leftovers PlugIn (recipes, exchange offers, NPC, cap).</summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/leftovers")]
public partial class Leftovers
{
    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = default!;
    [Inject] private IToastService ToastService { get; set; } = default!;
    [Inject] private ILogger<Leftovers> Logger { get; set; } = default!;

    /// <summary>
    /// Working copy edited by the page; it stays null if loading fails before it is set, and then
    /// SaveAsync does nothing.
    /// </summary>
    private CombiningLeftoversConfiguration? _configuration;
    private bool _isActive;
    private bool _isSaving;
    private bool _isLoading = true;
    private int _seasonCap;
    private IReadOnlyList<LeftoversLogEntry> _logs = Array.Empty<LeftoversLogEntry>();
    /// <summary>
    /// Resolved once per process from HostSettings; it is used for every timestamp that SydneyTime
    /// shows.
    /// </summary>
    private static readonly TimeZoneInfo SydneyZone = ResolveSydneyZone();

    /// <inherit />
    protected override Task OnInitializedAsync() => LoadAsync();

    /// <summary>
    /// Picks the Vietnamese text when the current UI culture's two-letter language is "vi", in any
    /// letter case; any other culture gets English.
    /// </summary>
    private static string L(string en, string vi) =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            .Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    /// <summary>
    /// SpecifyKind marks the value as UTC, because ConvertTimeFromUtc rejects values whose Kind is
    /// Local.
    /// </summary>
    private static string SydneyTime(DateTime utc) =>
        TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), SydneyZone)
            .ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

    private static TimeZoneInfo ResolveSydneyZone() => HostSettings.CurrentTimeZone();

    private void AddRecipe()
    {
        // Does nothing before a configuration is loaded; with two recipes present, the new Id is
        // "recipe-3".
        _configuration?.Recipes.Add(new LeftoverRecipe
        {
            Id = $"recipe-{_configuration.Recipes.Count + 1}",
            NameEn = "Custom leftover combine",
            NameVi = "Ghép đồ dư mới"
        });
    }

    private void AddOffer()
    {
        _configuration?.ExchangeOffers.Add(new LeftoverExchangeOffer
        {
            Id = $"offer-{_configuration.ExchangeOffers.Count + 1}",
            NameEn = "Custom surplus exchange",
            NameVi = "Gói đổi nguyên liệu mới"
        });
    }

    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            var (_, isActive, configuration) = await PlugInSettings.ReadStoredAsync<CombiningLeftoversConfiguration>(
                PersistenceContextProvider,
                typeof(CombiningLeftoversPlugIn)).ConfigureAwait(true);

            _isActive = isActive;
            var source = configuration ?? new CombiningLeftoversConfiguration();
            // The JSON round trip gives the page its own object, so edits do not touch the stored
            // instance until they are saved.
            _configuration = JsonSerializer.Deserialize<CombiningLeftoversConfiguration>(JsonSerializer.Serialize(source))
                ?? new CombiningLeftoversConfiguration();

            var season = await PlugInSettings.ReadActiveAsync<SeasonPlanConfiguration>(
                PersistenceContextProvider,
                typeof(SeasonPlanPlugIn)).ConfigureAwait(true);
            // The cap comes from the active season plan at the current UTC time.
            _seasonCap = SeasonPlanEngine.CapFor(season, DateTime.UtcNow);

            var store = CombiningLeftoversStore.Open(_configuration.FileName);
            // Passes 25 as the log limit.
            _logs = store.RecentLogs(25);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error loading Combining Leftovers.");
            // On failure the previous field values stay as they were; the finally block always
            // clears the loading flag.
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task SaveAsync()
    {
        if (_configuration is null) return;

        // Rows whose Id is blank or whitespace are dropped before saving.
        _configuration.Recipes = _configuration.Recipes.Where(r => !string.IsNullOrWhiteSpace(r.Id)).ToList();
        _configuration.ExchangeOffers = _configuration.ExchangeOffers.Where(o => !string.IsNullOrWhiteSpace(o.Id)).ToList();

        _isSaving = true;
        try
        {
            var wellKnown = new RENVOLOR.PlugIns.PlugInConfiguration();
            wellKnown.SetConfiguration(_configuration);
            // An empty JSON object is sent when no custom configuration text is produced.
            var json = wellKnown.CustomConfiguration ?? "{}";
            var plugInId = typeof(CombiningLeftoversPlugIn).GUID;

            // The first call with apply false only previews the change; the write happens only if
            // the preview returns a confirmation token.
            var preview = await PluginOperations
                .ReplaceFromPanelAsync(plugInId, _configuration, json, apply: false).ConfigureAwait(true);
            var token = preview["confirmationToken"]?.GetValue<string?>();
            if (token != null)
                await PluginOperations.ReplaceFromPanelAsync(plugInId, _configuration, json, apply: true, confirmationToken: token)
                    .ConfigureAwait(true);

            // Reads the stored active flag again and changes it only when it differs from the
            // checkbox, with the same preview-then-confirm steps.
            var (_, current, _) = await PlugInSettings.ReadStoredAsync<CombiningLeftoversConfiguration>(
                PersistenceContextProvider,
                typeof(CombiningLeftoversPlugIn)).ConfigureAwait(true);
            if (current != _isActive)
            {
                var activeToken = (await PluginOperations.SetActiveAsync(plugInId, _isActive, apply: false).ConfigureAwait(true))
                    ["confirmationToken"]?.GetValue<string?>();
                if (activeToken != null)
                    await PluginOperations.SetActiveAsync(plugInId, _isActive, apply: true, confirmationToken: activeToken)
                        .ConfigureAwait(true);
            }

            ToastService.ShowSuccess(L("Saved Combining Leftovers.", "Đã lưu Đổi đồ dư."));
            // Reloading refreshes the working copy, the season cap and the logs from what was
            // actually stored.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException ex)
        {
            // Admin operation errors only show a toast; other exceptions are also logged.
            ToastService.ShowError(ex.Message);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving Combining Leftovers.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isSaving = false;
        }
    }
}
