/*
 * Admin page for viewing and editing the server's event timetable and the invasion plug-in
 * schedules that feed it. Loading reads the stored timetable settings and each invasion plug-in's
 * stored settings into editable rows, then builds a preview from the active rows. Saving writes
 * one plug-in's configuration and active flag through the plug-in write operations, then rebuilds
 * the preview so it matches what was saved. Errors are shown as toasts instead of being thrown to
 * the page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.PlugIns.InvasionEvents;
using RENVOLOR.GameLogic.PlugIns.Timetable;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/timetable")]
public partial class Timetable : ComponentBase
{
    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = null!;

    [Inject]
    private IToastService ToastService { get; set; } = null!;

    [Inject]
    private ILogger<Timetable> Logger { get; set; } = null!;

    /// <summary>
    /// Working copy of the timetable settings; edits and custom entries change this object until
    /// SaveTimetableAsync stores it.
    /// </summary>
    private TimetableConfiguration _configuration = new();
    /// <summary>
    /// Same instance as the Find the GM row's Configuration, kept in its own concrete type for
    /// saving.
    /// </summary>
    private FindTheGmConfiguration? _findGmConfig;
    /// <summary>
    /// Rows in a fixed order: the five periodic invasions, then Find the GM last.
    /// </summary>
    private readonly List<InvasionRow> _invasions = [];
    /// <summary>
    /// Computed entries shown in the preview; replaced on every RebuildPreview.
    /// </summary>
    private IReadOnlyList<TimetableComputedEntry> _preview = [];
    private bool _isLoading = true;
    private bool _isSaving;
    private bool _isActive;

    /// <summary>
    /// Returns the Vietnamese text when the current UI culture's two-letter language is "vi", and
    /// the English text otherwise.
    /// </summary>
    private static string L(string english, string vietnamese) =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi" ? vietnamese : english;

    protected override async Task OnInitializedAsync()
    {
        await LoadAsync().ConfigureAwait(true);
    }

    private async Task LoadAsync()
    {
        // Cleared in finally, so a failed load still leaves the page out of its loading state.
        _isLoading = true;
        try
        {
            (bool configured, bool active, TimetableConfiguration? configuration) =
                await PlugInSettings.ReadStoredAsync<TimetableConfiguration>(PersistenceContextProvider, typeof(TimetablePlugIn), default).ConfigureAwait(true);
            // Whether the timetable plug-in is active; a missing stored record leaves it false.
            _isActive = active;
            TimetableConfiguration source = configuration ?? new TimetableConfiguration();
            // A serialize and deserialize round trip gives a separate copy, so page edits never
            // change the object that was read.
            TimetableConfiguration clone = JsonSerializer.Deserialize<TimetableConfiguration>(JsonSerializer.Serialize(source)) ?? new TimetableConfiguration();
            _configuration = clone;

            // Cleared first so reloading does not duplicate rows.
            _invasions.Clear();
            await LoadInvasionRowAsync(typeof(GoldenInvasionPlugIn), "Golden Invasion", "Quái Vàng", InvasionConfigurationDefaults.Golden, isDisabledByDefault: false).ConfigureAwait(true);
            await LoadInvasionRowAsync(typeof(RedDragonInvasionPlugIn), "Red Dragon Invasion", "Rồng Đỏ", InvasionConfigurationDefaults.RedDragon, isDisabledByDefault: false).ConfigureAwait(true);
            await LoadInvasionRowAsync(typeof(WhiteWizardInvasionPlugIn), "White Wizard Corps", "Phù Thủy Trắng", InvasionConfigurationDefaults.WhiteWizard, isDisabledByDefault: false).ConfigureAwait(true);
            await LoadInvasionRowAsync(typeof(RabbitInvasionPlugIn), "Lunar Rabbit Invasion", "Thỏ Ngọc", InvasionConfigurationDefaults.Rabbits, isDisabledByDefault: true).ConfigureAwait(true);
            await LoadInvasionRowAsync(typeof(SnowmanInvasionPlugIn), "Snowman Invasion", "Người Tuyết", InvasionConfigurationDefaults.Snowmen, isDisabledByDefault: true).ConfigureAwait(true);
            await LoadFindGmRowAsync().ConfigureAwait(true);

            // Built last, after every row exists, because the preview uses only active rows.
            RebuildPreview();
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error loading the timetable configuration.");
            // Unexpected errors are logged and reported with the shared resource message; the page
            // keeps whatever state was reached.
            ToastService.ShowError(string.Format(RENVOLOR.Web.AdminPanel.Properties.Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task LoadInvasionRowAsync(Type plugInType, string nameEn, string nameVi, PeriodicInvasionConfiguration defaults, bool isDisabledByDefault)
    {
        (bool configured, bool active, PeriodicInvasionConfiguration? configuration) =
            await PlugInSettings.ReadStoredAsync<PeriodicInvasionConfiguration>(PersistenceContextProvider, plugInType, default).ConfigureAwait(true);
        // A plug-in with no stored configuration falls back to the supplied defaults.
        PeriodicInvasionConfiguration effective = configuration ?? defaults;
        _invasions.Add(new InvasionRow
        {
            PlugInType = plugInType,
            NameEn = nameEn,
            NameVi = nameVi,
            IsActive = configured ? active : !isDisabledByDefault,
            Configuration = effective,
            TimesText = string.Join(", ", effective.Timetable.Select(t => t.ToString("HH:mm", CultureInfo.InvariantCulture))),
            DurationMinutes = Math.Max(1, (int)Math.Round(effective.TaskDuration.TotalMinutes))
        });
    }

    private async Task LoadFindGmRowAsync()
    {
        (bool configured, bool active, FindTheGmConfiguration? configuration) =
            await PlugInSettings.ReadStoredAsync<FindTheGmConfiguration>(PersistenceContextProvider, typeof(FindTheGmInvasionPlugIn), default).ConfigureAwait(true);
        FindTheGmConfiguration effective = configuration ?? new FindTheGmConfiguration();
        _findGmConfig = effective;
        _invasions.Add(new InvasionRow
        {
            PlugInType = typeof(FindTheGmInvasionPlugIn),
            NameEn = "Find the GM",
            NameVi = "Truy tìm GM",
            IsActive = configured && active,
            Configuration = effective,
            TimesText = string.Join(", ", effective.Timetable.Select(t => t.ToString("HH:mm", CultureInfo.InvariantCulture))),
            DurationMinutes = Math.Max(1, (int)Math.Round(effective.TaskDuration.TotalMinutes)),
            IsFindGm = true
        });
    }

    private void RebuildPreview()
    {
        var now = DateTime.UtcNow;
        var sources = new List<TimetableSourceItem>();
        // Inactive rows add nothing to the preview.
        foreach (InvasionRow row in _invasions.Where(r => r.IsActive))
        {
            sources.Add(TimetableSourceCollector.FromInvasion(
                row.PlugInType,
                row.Configuration,
                null,
                false));
        }

        // Built for the current UTC time with no winner entries, so the preview shows the schedule
        // alone.
        TimetableSnapshot snapshot = TimetableEngine.BuildSnapshot(
            _configuration,
            _isActive,
            now,
            sources,
            Array.Empty<FindGmWinnerEntry>(),
            null);
        _preview = snapshot.Entries;
    }

    private void AddCustomEntry()
    {
        // The id number is one past the current count, so with two entries the new id is
        // "custom-3". The entry is only in the working copy until the timetable is saved.
        _configuration.CustomEntries.Add(new TimetableCustomEntry
        {
            Id = $"custom-{_configuration.CustomEntries.Count + 1}",
            NameEn = "Special Event",
            NameVi = "Sự kiện đặc biệt",
            MapsEn = "Lorencia",
            MapsVi = "Lorencia",
            DropsEn = "Special rewards",
            DropsVi = "Quà đặc biệt",
            ScheduleTimes = "20:00",
            DurationMinutes = 30
        });
    }

    private async Task SaveTimetableAsync()
    {
        _isSaving = true;
        try
        {
            var plugInId = typeof(TimetablePlugIn).GUID;
            // Stores both the settings and the active flag from the page.
            await SavePlugInConfigAsync(plugInId, _configuration, _isActive).ConfigureAwait(true);
            RebuildPreview();
            ToastService.ShowSuccess(L("Saved timetable settings.", "Đã lưu cài đặt bảng lịch."));
        }
        catch (AdminOperationException ex)
        {
            // Operation errors already carry a message meant for the user, so they are shown
            // without logging.
            ToastService.ShowError(ex.Message);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving timetable configuration.");
            ToastService.ShowError(string.Format(RENVOLOR.Web.AdminPanel.Properties.Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            _isSaving = false;
        }
    }

    private async Task SaveInvasionAsync(InvasionRow row)
    {
        // Validated before any state changes; text with no valid HH:mm time stops here and nothing
        // is saved.
        var times = TimetableEngine.ParseTimes(row.TimesText);
        if (times.Count == 0)
        {
            ToastService.ShowError(L("Enter at least one valid HH:mm time.", "Nhập ít nhất một giờ HH:mm hợp lệ."));
            return;
        }

        // The parsed times and duration are written into the row's configuration object, which is
        // what gets saved.
        row.Configuration.Timetable = times;
        // Limited to 1 through 180 minutes, so an entry of 240 is stored as 180.
        row.Configuration.TaskDuration = TimeSpan.FromMinutes(Math.Clamp(row.DurationMinutes, 1, 180));

        _isSaving = true;
        try
        {
            // For Find the GM this is the same instance as row.Configuration, so the new times and
            // duration are included.
            object configuration = row.IsFindGm && _findGmConfig != null ? _findGmConfig : row.Configuration;
            await SavePlugInConfigAsync(row.PlugInType.GUID, configuration, row.IsActive).ConfigureAwait(true);
            RebuildPreview();
            ToastService.ShowSuccess(L("Saved invasion schedule.", "Đã lưu lịch xâm lăng."));
        }
        catch (AdminOperationException ex)
        {
            ToastService.ShowError(ex.Message);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving invasion configuration for {PlugIn}.", row.PlugInType.Name);
            ToastService.ShowError(string.Format(RENVOLOR.Web.AdminPanel.Properties.Resources.UnexpectedErrorOccurred, ex.Message));
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// Serializes the configuration into its custom configuration text, using "{}" when the helper
    /// gives none, and sends it together with the object.
    /// </summary>
    private async Task SavePlugInConfigAsync(Guid plugInId, object configuration, bool isActive)
    {
        var payloadHelper = new RENVOLOR.PlugIns.PlugInConfiguration();
        payloadHelper.SetConfiguration(configuration);
        var customConfiguration = payloadHelper.CustomConfiguration ?? "{}";

        // The first request passes false and no token. If the response holds a confirmationToken,
        // the same request is repeated with true and that token.
        var replaceResult = await PluginOperations.ReplaceFromPanelAsync(
            plugInId,
            configuration,
            customConfiguration,
            false,
            null, cancellationToken: default).ConfigureAwait(true);
        string? confirmationToken = replaceResult["confirmationToken"]?.GetValue<string>();
        if (confirmationToken is not null)
        {
            _ = await PluginOperations.ReplaceFromPanelAsync(
                plugInId,
                configuration,
                customConfiguration,
                true,
                confirmationToken, cancellationToken: default).ConfigureAwait(true);
        }

        // Run after the configuration replace, using the same confirmation step for the active
        // flag.
        var activeResult = await PluginOperations.SetActiveAsync(plugInId, isActive, false, null, cancellationToken: default).ConfigureAwait(true);
        string? activeToken = activeResult["confirmationToken"]?.GetValue<string>();
        if (activeToken is not null)
        {
            _ = await PluginOperations.SetActiveAsync(plugInId, isActive, true, activeToken, cancellationToken: default).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Converts a UTC time into the timetable's configured time zone and formats it as a short
    /// weekday and a 24-hour time.
    /// </summary>
    private string FormatSydney(DateTime? utc)
    {
        if (!utc.HasValue)
        {
            // Entries with no time are shown as a dash.
            return "—";
        }

        TimeZoneInfo tz = TimetableEngine.ResolveTimeZone(_configuration.TimeZoneId);
        // The value is marked as UTC first, so the conversion does not depend on the Kind it
        // arrived with.
        DateTime sydney = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc.Value, DateTimeKind.Utc), tz);
        return sydney.ToString("ddd HH:mm", CultureInfo.CurrentUICulture);
    }

    /// <summary>
    /// Editable state for one invasion plug-in; text and duration are kept apart from Configuration
    /// until SaveInvasionAsync validates them.
    /// </summary>
    private sealed class InvasionRow
    {
        public required Type PlugInType { get; init; }
        public required string NameEn { get; init; }
        public required string NameVi { get; init; }
        public bool IsActive { get; set; }
        public string TimesText { get; set; } = string.Empty;
        public int DurationMinutes { get; set; }
        public required PeriodicInvasionConfiguration Configuration { get; set; }
        public bool IsFindGm { get; set; }
    }
}
