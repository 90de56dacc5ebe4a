/*
 * Renders the admin dashboard: the server list with live load, account and guild statistics, a
 * finish-setup checklist and a host timezone picker. On initialization it subscribes to the server
 * provider's change notification and to each server's, then loads statistics, checklist and
 * timezone in that order. Each load catches and logs its own failures, so the page still renders.
 * Server events reach the renderer through InvokeAsync. The checklist is kept as one JSON row
 * under a fixed key and scope in a state backend; it is read once on load and rewritten whole on
 * each toggle, and Dispose removes the handlers that initialization added.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// The admin panel landing page and host overview.
/// </summary>
[Authorize]
#pragma warning disable CA1506 // Razor page code-behind is a cohesive dashboard component.
public partial class Index : ComponentBase, IDisposable
{
    /// <summary>
    /// Holds exactly the servers that currently have OnServerPropertyChanged attached;
    /// UnsubscribeFromServers walks this same list, so it must only be replaced inside
    /// SubscribeToServers after the old handlers are removed.
    /// </summary>
    private IList<IManageableServer> _servers = new List<IManageableServer>();
    private AccountStatistics? _accountStatistics;
    private GuildStatistics? _guildStatistics;
    /// <summary>
    /// Starts true so missing statistics show an ellipsis; once LoadStatisticsAsync finishes, a
    /// still-missing value shows the not-available text instead.
    /// </summary>
    private bool _isLoadingStatistics = true;
    private bool _isGlobalMessageAvailable;
    private SetupChecklistState _checklist = new();
    /// <summary>
    /// Stays empty when no settings source yields a timezone id.
    /// </summary>
    private string _selectedTimeZoneId = string.Empty;
    /// <summary>
    /// Stays null until a timezone save succeeds.
    /// </summary>
    private string? _timeZoneNotice;
    private IReadOnlyCollection<TimeZoneInfo> _timeZones = Array.Empty<TimeZoneInfo>();

    /// <summary>
    /// OnParametersSet navigates here to replace the host route with the dashboard's section
    /// fragment.
    /// </summary>
    internal const string HostOverviewAddress = "./#host-overview";

    /// <summary>The dashboard's finish-setup checklist.</summary>
    private sealed class SetupChecklistState
    {
        /// <summary>Whether the game name / branding step is done.</summary>
        public bool GameName { get; set; }

        /// <summary>Whether the public web address step is done.</summary>
        public bool WebAddress { get; set; }

        /// <summary>Whether the seasons step is done.</summary>
        public bool Seasons { get; set; }

        /// <summary>Whether the payments step is done.</summary>
        public bool Payments { get; set; }

        /// <summary>Whether the outbound-email step is done.</summary>
        public bool Email { get; set; }

        /// <summary>The number of completed steps.</summary>
        public int CompletedCount =>
            (GameName ? 1 : 0) + (WebAddress ? 1 : 0) + (Seasons ? 1 : 0) + (Payments ? 1 : 0) + (Email ? 1 : 0);
    }

    [Inject]
    private IServerProvider ServerProvider { get; set; } = null!;

    [Inject]
    private ServerReadOperations ReadOperations { get; set; } = null!;

    [Inject]
    private IServiceProvider ServiceProvider { get; set; } = null!;

    [Inject]
    private ILogger<Index> Logger { get; set; } = null!;

    [Inject]
    private NavigationManager Navigation { get; set; } = null!;

    /// <summary>
    /// Each tuple is a caption, a relative page address and an icon class; configuration types go
    /// to edit-config-grid through GetGridAddress. Being an iterator, the sequence is rebuilt on
    /// every enumeration.
    /// </summary>
    private static IEnumerable<(string Caption, string Address, string Icon)> GameConfigurationLinks
    {
        get
        {
            yield return (Properties.Resources.FullConfiguration, $"edit-config/{typeof(GameConfiguration).FullName}/", "oi-dial");
            yield return (Properties.Resources.Items, GetGridAddress<ItemDefinition>(), "oi-box");
            yield return (Properties.Resources.Monsters, GetGridAddress<MonsterDefinition>(), "oi-bug");
            yield return (Properties.Resources.Skills, GetGridAddress<Skill>(), "oi-bolt");
            yield return (Properties.Resources.CharacterClasses, GetGridAddress<CharacterClass>(), "oi-people");
            yield return (Properties.Resources.GameMaps, GetGridAddress<GameMapDefinition>(), "oi-map");
            yield return (Properties.Resources.MerchantStores, "merchants/", "oi-cart");
            yield return (Properties.Resources.CashShopCatalog, "cash-shop-catalog", "oi-credit-card");
            yield return (Properties.Resources.ItemDrops, "edit-item-drops", "oi-data-transfer-download");
            yield return (Properties.Resources.Plugins, "plugins", "oi-puzzle-piece");
        }
    }

    /// <summary>
    /// Builds a grid page address for a data type.
    /// </summary>
    /// <typeparam name="T">The data type.</typeparam>
    /// <returns>The relative address.</returns>
    internal static string GetGridAddress<T>() => $"edit-config-grid/{typeof(T).FullName}/";

    /// <summary>
    /// Uses the same INotifyPropertyChanged cast as OnInitializedAsync so the identical handler is
    /// removed, then detaches from every server in the current list.
    /// </summary>
    public void Dispose()
    {
        ((INotifyPropertyChanged)ServerProvider).PropertyChanged -= OnServerProviderPropertyChanged;
        UnsubscribeFromServers();
    }

    /// <summary>
    /// replace: true swaps the history entry so Back does not return to the host route, and
    /// forceLoad: false keeps it a client-side navigation.
    /// </summary>
    protected override void OnParametersSet()
    {
        // The host route shows the dashboard scrolled to the host overview section.
        if (AdminNavigationPreferences.NormalizeRoute(Navigation.ToBaseRelativePath(Navigation.Uri)) == "host")
        {
            Navigation.NavigateTo(HostOverviewAddress, forceLoad: false, replace: true);
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // ConfigureAwait(true) keeps continuations on the renderer's context, since the fields set
        // afterwards feed rendering.
        await base.OnInitializedAsync().ConfigureAwait(true);

        ((INotifyPropertyChanged)ServerProvider).PropertyChanged += OnServerProviderPropertyChanged;
        // Subscribing before the awaited statistics load means server changes during that load
        // still trigger a rerender.
        SubscribeToServers();

        // The global message form needs the in-process game servers; it is
        // hidden when they are not available.
        _isGlobalMessageAvailable = ServiceProvider.GetService<IDictionary<int, IGameServer>>() is not null;

        await LoadStatisticsAsync().ConfigureAwait(true);
    }

    private static string GetLoadText(IManageableServer server)
    {
        // Example: a connection server at 120 of 500 shows "120 / 500"; a maximum of int.MaxValue
        // counts as unlimited and, like every other server type, shows only the current count
        // through the resource format.
        return server.Type == ServerType.ConnectionServer && server.MaximumConnections < int.MaxValue
            ? $"{server.CurrentConnections:N0} / {server.MaximumConnections:N0}"
            : string.Format(CultureInfo.CurrentCulture, Properties.Resources.DashboardConnections, server.CurrentConnections.ToString("N0", CultureInfo.CurrentCulture));
    }

    private static string? GetLoadPercentage(IManageableServer server)
    {
        // No percentage for a zero, negative or unlimited maximum, which also avoids dividing by
        // zero.
        if (server.MaximumConnections <= 0 || server.MaximumConnections == int.MaxValue)
        {
            return null;
        }

        // Example: 120 of 500 gives 24, formatted "24"; 1 of 3 gives 33.33…, formatted "33.3";
        // counts above the maximum clamp to 100. Invariant culture keeps a dot separator whatever
        // the UI culture.
        var percentage = Math.Clamp(100d * server.CurrentConnections / server.MaximumConnections, 0d, 100d);
        return percentage.ToString("0.#", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Started maps to success, New and Loading to danger, and every other state to warning.
    /// </summary>
    private static string GetStateBadgeClass(ServerState state) => state switch
    {
        ServerState.Started => "text-bg-success",
        ServerState.New => "text-bg-danger",
        ServerState.Loading => "text-bg-danger",
        _ => "text-bg-warning"
    };

    private string GetStatisticText(int? value)
    {
        // A null value shows the ellipsis while loading and the not-available text afterwards, so
        // a failed read looks the same as no data.
        return value is not null
            ? value.Value.ToString("N0", CultureInfo.CurrentCulture)
            : _isLoadingStatistics ? "…" : Properties.Resources.DashboardNotAvailable;
    }

    private string GetGuildDetails()
    {
        // At most two parts, one per statistics object; with both null the joined result is an
        // empty string.
        var parts = new List<string>(2);

        if (_guildStatistics is { } guildStatistics)
        {
            parts.Add(string.Format(CultureInfo.CurrentCulture, Properties.Resources.DashboardAlliances, guildStatistics.AllianceCount.ToString("N0", CultureInfo.CurrentCulture)));
        }

        if (_accountStatistics is { } accountStatistics)
        {
            parts.Add(string.Format(CultureInfo.CurrentCulture, Properties.Resources.DashboardCharacters, accountStatistics.CharacterCount.ToString("N0", CultureInfo.CurrentCulture)));
        }

        return string.Join(" · ", parts);
    }

    private async Task LoadStatisticsAsync()
    {
        // A database outage must not prevent the host dashboard from rendering.
        try
        {
            // Each read has its own try block so one failure keeps the other's result; a failed
            // read leaves its field null. CancellationToken.None means disposal of the page does
            // not stop the reads.
            _accountStatistics = await ReadOperations.ReadAccountStatisticsAsync(7, CancellationToken.None).ConfigureAwait(true);
        }
        catch (Exception exception)
        {
            Logger.LogWarning(exception, "Couldn't load the account statistics.");
        }

        try
        {
            _guildStatistics = await ReadOperations.ReadGuildStatisticsAsync(CancellationToken.None).ConfigureAwait(true);
        }
        catch (Exception exception)
        {
            Logger.LogWarning(exception, "Couldn't load the guild statistics.");
        }

        // Cleared after both reads whatever their outcome, switching placeholders from the
        // ellipsis to the not-available text.
        _isLoadingStatistics = false;

        // Both following loads are synchronous and catch their own exceptions, so nothing after
        // this point can fail initialization.
        LoadChecklist();

        LoadTimeZone();
    }

    /// <summary>
    /// Loads the host timezone and the timezones available to select.
    /// </summary>
    private void LoadTimeZone()
    {
        try
        {
            // If this throws, the list stays empty and the selected id keeps its previous value.
            _timeZones = TimeZoneInfo.GetSystemTimeZones();

            // Prefer the settings service and fall back to the settings file.
            var settings = (ServiceProvider.GetService(typeof(IHostSettingsService)) as IHostSettingsService)?.Load()
                ?? HostSettingsStore.TryLoad(HostSettingsStore.ResolveDefaultPath(AppContext.BaseDirectory));

            _selectedTimeZoneId = settings?.TimeZoneId ?? string.Empty;
        }
        catch (Exception exception)
        {
            Logger.LogWarning(exception, "Couldn't load the host timezone.");
        }
    }

    /// <summary>
    /// Saves the chosen host timezone to the host settings.
    /// </summary>
    /// <param name="args">The change event arguments.</param>
    private async Task OnTimeZoneChanged(ChangeEventArgs args)
    {
        // A null value becomes an empty string, and surrounding spaces are trimmed before
        // validation.
        var value = (args.Value?.ToString() ?? string.Empty).Trim();

        // A blank value selects the Sydney default; an unknown id is ignored.
        if (!HostSettings.IsValidTimeZoneId(value))
        {
            Logger.LogWarning("Rejected invalid host timezone '{TimeZoneId}'.", value);
            return;
        }

        // Set before saving, so a failed save leaves the picker on the new value with no saved
        // notice.
        _selectedTimeZoneId = value;

        try
        {
            // Save through the settings service when it is available;
            // otherwise write the settings file directly.
            if (ServiceProvider.GetService(typeof(IHostSettingsService)) is IHostSettingsService settingsService)
            {
                // The current settings are loaded and only the timezone changed, so other stored
                // settings are written back unchanged.
                var settings = settingsService.Load();
                settings.TimeZoneId = value;

                await settingsService.SaveAsync(
                    settings,
                    string.Empty,
                    System.Threading.CancellationToken.None).ConfigureAwait(true);
            }
            else
            {
                var fallbackPath = HostSettingsStore.ResolveDefaultPath(AppContext.BaseDirectory);
                // Without an existing file, a new settings object with only the timezone set is
                // written.
                var settings = HostSettingsStore.TryLoad(fallbackPath) ?? new HostSettings();
                settings.TimeZoneId = value;
                HostSettingsStore.Save(fallbackPath, settings);
            }

            // A UI culture whose two-letter code is "vi" gets the localized notice; every other
            // culture gets the English one.
            _timeZoneNotice = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
                .Equals("vi", StringComparison.OrdinalIgnoreCase)
                ? "Đã lưu múi giờ. Hãy khởi động lại các máy chủ game để áp dụng lịch mới."
                : "Timezone saved. Restart the game servers for schedule changes to take effect.";
        }
        catch (Exception exception)
        {
            Logger.LogWarning(exception, "Couldn't save the host timezone.");
        }
    }

    /// <summary>
    /// Loads the finish-setup checklist state from RENVOLOR state storage.
    /// </summary>
    private void LoadChecklist()
    {
        try
        {
            // ToggleChecklistItem resolves the same backend and state file; EnsureSchema runs
            // before each read or write.
            var backend = RenvolorPlayerStateRowStoreRegistry.GetBackend(
                RENVOLOR.GameLogic.RenvolorStateStore.ResolveStateFilePath("renvolor-state.json"));

            backend.EnsureSchema();
            // Only the row with scope "default" under the checklist key is used; without it the
            // checklist keeps its all-false defaults.
            var row = backend.LoadAll("host.setupChecklist")
                .FirstOrDefault(r => string.Equals(r.ScopeId, "default", StringComparison.Ordinal));

            if (row is not null)
            {
                // Default serializer options match the Serialize call in ToggleChecklistItem, so
                // property names round-trip; a JSON null yields a fresh all-false state.
                _checklist = JsonSerializer.Deserialize<SetupChecklistState>(row.PayloadJson)
                             ?? new SetupChecklistState();
            }
        }
        catch (Exception exception)
        {
            Logger.LogWarning(exception, "Couldn't load the finish-setup checklist.");
        }
    }

    /// <summary>
    /// Toggles a checklist entry and saves it.
    /// </summary>
    /// <param name="key">The checklist item key.</param>
    /// <param name="value">The new value.</param>
    private void ToggleChecklistItem(string key, bool value)
    {
        // An unrecognized key changes no flag, but the row is still rewritten below.
        switch (key)
        {
            case "gameName":
                _checklist.GameName = value;
                break;
            case "webAddress":
                _checklist.WebAddress = value;
                break;
            case "seasons":
                _checklist.Seasons = value;
                break;
            case "payments":
                _checklist.Payments = value;
                break;
            case "email":
                _checklist.Email = value;
                break;
        }

        try
        {
            var backend = RenvolorPlayerStateRowStoreRegistry.GetBackend(
                RENVOLOR.GameLogic.RenvolorStateStore.ResolveStateFilePath("renvolor-state.json"));
            backend.EnsureSchema();

            // The whole checklist is serialized, so the stored row always carries all five flags
            // as held in memory.
            var json = System.Text.Json.JsonSerializer.Serialize(_checklist);
            var row = new RenvolorFeatureRow(
                "host.setupChecklist",
                "default",
                json,
                DateTime.UtcNow,
                null);

            // On failure only a warning is logged; the in-memory toggle stays and the page shows
            // it until reload.
            backend.UpsertBatch(new[] { row }, Array.Empty<(string, string)>());
        }
        catch (Exception exception)
        {
            Logger.LogWarning(exception, "Couldn't save the finish-setup checklist.");
        }
    }

    private void OnServerProviderPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only a replaced Servers collection matters; other provider property changes are ignored.
        if (e.PropertyName != nameof(IServerProvider.Servers))
        {
            return;
        }

        // Handlers move from the old list to the new one before the rerender, so servers no longer
        // listed stop triggering updates.
        UnsubscribeFromServers();
        SubscribeToServers();

        // The task is discarded; the rerender is queued on the renderer's context rather than
        // awaited here.
        _ = InvokeAsync(StateHasChanged);
    }

    private void OnServerPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Any property change on any server rerenders the whole page.
        _ = InvokeAsync(StateHasChanged);
    }

    private void SubscribeToServers()
    {
        // Adding handlers twice would double them, so calls after initialization must follow
        // UnsubscribeFromServers.
        _servers = ServerProvider.Servers;

        foreach (var server in _servers)
        {
            server.PropertyChanged += OnServerPropertyChanged;
        }
    }

    private void UnsubscribeFromServers()
    {
        foreach (var server in _servers)
        {
            server.PropertyChanged -= OnServerPropertyChanged;
        }
    }
}
#pragma warning restore CA1506
