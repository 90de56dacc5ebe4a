/*
 * Lists merchant NPCs with their spawn locations and edits one merchant's store at a time through
 * a ShopDraft, saved via ShopEditorOperations. LoadAsync fills the row, item definition and class
 * lists from the data source; opening a row builds a draft from that merchant's store. SaveAsync
 * forks the draft, asks for browser confirmation, saves, then reloads and rebuilds the draft from
 * fresh data. Opening, going back, discarding, reloading and navigating away first prompt when the
 * draft has unsaved changes, and the _busy flag blocks them while a save runs.
 */
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.ItemEditor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.QuickGrid;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>A focused editor for complete legacy merchant wares, separate from general configurations.</summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
public partial class MerchantShops : ComponentBase, IDisposable
{
    /// <summary>
    /// Passed to the data-source and save calls and cancelled on Dispose, so LoadAsync silently
    /// swallows the resulting cancellation instead of showing an error.
    /// </summary>
    private readonly CancellationTokenSource _stop = new();
    private readonly PaginationState _pagination = new() { ItemsPerPage = 12 };
    private IContext? _context;
    private List<MerchantShopRow> _rows = [];
    private List<ItemDefinition> _definitions = [];
    private List<CharacterClass> _classes = [];
    private MerchantShopRow? _selected;
    private MerchantShopRow? _copySource;
    /// <summary>
    /// Id of the merchant chosen as copy target; BeginCopy resets it to Guid.Empty, which matches
    /// no row.
    /// </summary>
    private Guid _copyTarget;
    private ShopDraft? _draft;
    /// <summary>
    /// _busy is set only during SaveAsync, and every guarded action returns early while it is true.
    /// </summary>
    private bool _loading = true, _busy;
    private string _search = "", _map = "", _notice = "", _error = "";

    [Inject] public IDataSource<GameConfiguration> DataSource { get; set; } = null!;
    [Inject] public ShopEditorOperations Operations { get; set; } = null!;
    [Inject] public IJSRuntime JavaScript { get; set; } = null!;
    [Inject] public ILogger<MerchantShops> Logger { get; set; } = null!;
    [Inject] public NavigationManager Navigation { get; set; } = null!;

    /// <summary>
    /// Map names across all rows, de-duplicated and sorted case-insensitively, used as the map
    /// filter choices.
    /// </summary>
    private IEnumerable<string> MapNames => _rows.SelectMany(r => r.Maps).Distinct(StringComparer.OrdinalIgnoreCase).Order(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// An empty _map disables the map filter; the trimmed search text is matched case-insensitively
    /// against the name or the location text, so an empty search matches every row.
    /// </summary>
    private IQueryable<MerchantShopRow> FilteredRows => _rows.Where(r => _map.Length == 0 || r.Maps.Contains(_map, StringComparer.OrdinalIgnoreCase))
        .Where(r => r.Name.Contains(_search.Trim(), StringComparison.OrdinalIgnoreCase) || r.Locations.Contains(_search.Trim(), StringComparison.OrdinalIgnoreCase)).AsQueryable();

    public void Dispose()
    {
        // Cancel comes before Dispose so that pending calls see a cancelled token rather than a
        // disposed source.
        _stop.Cancel();
        _stop.Dispose();
    }
    protected override async Task OnInitializedAsync() => await LoadAsync();

    protected override void OnParametersSet()
    {
        // The legacy route redirects to the default route.
        if (AdminNavigationPreferences.NormalizeRoute(Navigation.ToBaseRelativePath(Navigation.Uri)) == "merchants/legacy")
            Navigation.NavigateTo("merchants", replace: true);
    }

    /// <summary>
    /// The resource's placeholders are filled in order: added, removed, moved, updated.
    /// </summary>
    private static string SummaryText(ShopChangeSummary summary) => string.Format(Properties.Resources.ShopEditorSummary, [summary.Added, summary.Removed, summary.Moved, summary.Updated]);

    private static MerchantShopRow MakeRow(MonsterDefinition merchant, IEnumerable<MonsterSpawnArea> spawns)
    {
        // Each spawn becomes "map (number) · x1,y1", with "–x2,y2" appended only for a non-point
        // area; X1=10, Y1=20, X2=12, Y2=20 gives "10,20–12,20". Entries are joined with "; ".
        var locations = string.Join("; ", spawns.Select(s => $"{s.GameMap?.Name} ({s.GameMap?.Number}) · {s.X1},{s.Y1}{(s.X1 != s.X2 || s.Y1 != s.Y2 ? $"–{s.X2},{s.Y2}" : string.Empty)}"));
        // Spawns without a map name are dropped and duplicates are removed case-insensitively.
        var maps = spawns.Select(s => s.GameMap?.Name.ToString()).Where(n => !string.IsNullOrWhiteSpace(n)).Select(n => n!).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        // With no spawns the joined text is empty, so the "no spawn" resource text is shown
        // instead.
        return new(merchant, locations.Length > 0 ? locations : Properties.Resources.ShopEditorNoSpawn, maps);
    }

    private Task ResetPageAsync() => _pagination.SetCurrentPageIndexAsync(0);

    private async Task LoadAsync()
    {
        _loading = true;
        try
        {
            await DataSource.GetOwnerAsync(default, _stop.Token).ConfigureAwait(true);
            _context = await DataSource.GetContextAsync(_stop.Token).ConfigureAwait(true);

            // NPC type identifies merchants.
            var spawns = DataSource.GetAll<MonsterSpawnArea>().Where(s => s.MonsterDefinition is not null)
                .ToLookup(s => s.MonsterDefinition!.GetId());
            // Indexing the lookup with an id that has no spawns yields an empty sequence, so such
            // merchants still get a row. Only merchants with a store are kept, which is why later
            // code can dereference MerchantStore with "!".
            _rows = DataSource.GetAll<MonsterDefinition>()
                .Where(m => m is not null && m.ObjectKind == NpcObjectKind.Merchant && m.MerchantStore is not null)
                .Select(m => MakeRow(m, spawns[m.GetId()]))
                .OrderBy(r => r.Name).ToList();
            _definitions = DataSource.GetAll<ItemDefinition>().ToList();
            _classes = DataSource.GetAll<CharacterClass>().ToList();
        }
        catch (Exception ex) when ((ex is OperationCanceledException or ObjectDisposedException) && _stop.IsCancellationRequested) { }
        catch (Exception ex)
        {
            // Reached for any failure except cancellation caused by disposal.
            Logger.LogError(ex, "Could not load the merchant shop editor.");
            _error = Properties.Resources.ShopEditorLoadingFailed;
        }
        finally
        {
            // Cleared on every path so the page leaves its loading state even after a failure.
            _loading = false;
        }
    }

    /// <summary>
    /// True without prompting when there is no draft or it has no changes; otherwise the user's
    /// answer to the confirm dialog.
    /// </summary>
    private async Task<bool> MayDiscardAsync() => _draft?.Summary.HasChanges != true
        || await JavaScript.InvokeAsync<bool>("window.confirm", Properties.Resources.ShopEditorUnsaved).ConfigureAwait(true);
    private async Task OpenAsync(MerchantShopRow row)
    {
        if (_busy || !await MayDiscardAsync().ConfigureAwait(true)) return;
        _notice = "";
        _selected = row;
        _draft = new(row.Merchant.MerchantStore!);
        _error = "";
    }
    private async Task BackAsync()
    {
        if (_busy || !await MayDiscardAsync().ConfigureAwait(true)) return;
        _draft = null; _selected = null;
    }
    private void BeginCopy(MerchantShopRow source) { _copySource = source; _copyTarget = Guid.Empty; }
    private async Task CopyAsync()
    {
        var target = _rows.FirstOrDefault(r => r.Merchant.GetId() == _copyTarget);
        var source = _copySource;
        if (source is null || target is null || !await JavaScript.InvokeAsync<bool>("window.confirm", string.Format(Properties.Resources.ShopEditorCopyConfirm, target.Name, source.Count, source.Name)).ConfigureAwait(true)) return;
        var previous = _draft;
        await OpenAsync(target).ConfigureAwait(true);
        // OpenAsync can return early when busy or when the user keeps the current edits; then the
        // draft is unchanged, and the copy must not land on it.
        if (_draft is null || ReferenceEquals(_draft, previous) || _selected != target) return;
        _draft.CopyFrom(source.Merchant.MerchantStore!);
    }
    private async Task DiscardAsync()
    {
        if (_busy || _selected is null || !await MayDiscardAsync().ConfigureAwait(true)) return;
        // Rebuilds the draft from the stored store, dropping all edits.
        _draft = new(_selected.Merchant.MerchantStore!);
        _error = "";
    }
    private async Task ReloadAsync()
    {
        if (_busy || _selected is null || !await MayDiscardAsync().ConfigureAwait(true)) return;
        // The id is captured first because LoadAsync replaces every row object; the row is then
        // found again by id, and _selected becomes null if the merchant no longer qualifies.
        var id = _selected.Merchant.GetId();
        _error = "";
        await LoadAsync().ConfigureAwait(true);
        _selected = _rows.FirstOrDefault(r => r.Merchant.GetId() == id);
        _draft = _selected is { } selected ? new(selected.Merchant.MerchantStore!) : null;
    }
    private async Task SaveAsync()
    {
        if (_busy || _selected is null || _draft?.Summary.HasChanges != true) return;
        // The forked candidate, not _draft, is what gets summarized and saved.
        var candidate = _draft.Fork();
        _busy = true; _error = "";
        try
        {
            if (await JavaScript.InvokeAsync<bool>("window.confirm", string.Format(Properties.Resources.ShopEditorSaveConfirm, SummaryText(candidate.Summary))).ConfigureAwait(true))
            {
                var saved = await Operations.SaveAsync(_selected.Merchant.GetId(), candidate, _stop.Token).ConfigureAwait(true);
                _notice = string.Format(Properties.Resources.ShopEditorSaved, SummaryText(saved));
                await LoadAsync().ConfigureAwait(true);
                // _selected still refers to the old row here; only its id is used to find the
                // reloaded one.
                _selected = _rows.FirstOrDefault(r => r.Merchant.GetId() == _selected.Merchant.GetId());
                _draft = _selected is { } selected ? new(selected.Merchant.MerchantStore!) : null;
            }
        }
        catch (AdminOperationException ex) when (ex.Kind == AdminOperationErrorKind.ConcurrencyConflict)
        {
            // The draft is left as it was, so the edits survive the conflict message.
            _error = Properties.Resources.ShopEditorConflict;
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "The merchant shop save could not be confirmed.");
            _error = Properties.Resources.ShopEditorSaveFailed;
        }
        finally { _busy = false; }
    }
    private async Task BeforeNavigateAsync(LocationChangingContext context)
    {
        // Navigation is blocked while a save runs or when the user keeps unsaved changes.
        if (_busy || !await MayDiscardAsync().ConfigureAwait(true)) context.PreventNavigation();
    }
}
