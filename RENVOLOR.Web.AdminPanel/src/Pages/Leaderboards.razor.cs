/*
 * Backs the admin leaderboards page by loading the ranking for the chosen mini-game and period
 * when the page initializes, and again whenever either selection changes. Each load increments a
 * generation counter and replaces the shared cancellation source, so a slower earlier request
 * cannot overwrite the results of a newer one. Disposal cancels any load still in flight. Each
 * response also supplies the list of available types and the type actually shown.
 */
namespace RENVOLOR.Web.AdminPanel.Pages;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

/// <summary>
/// Represents the leaderboard UI route.
/// </summary>
/// <mudoc type="uipage">
/// <summary>The admin leaderboards page, with mini-game and period pickers above the ranking table.</summary>
/// <url href="/leaderboards" />
/// </mudoc>
[Authorize]
public sealed partial class Leaderboards : ComponentBase, IDisposable
    {
    /// <summary>
    /// Incremented by every load and by disposal; a load applies its results or clears IsLoading
    /// only while this still equals the value it took.
    /// </summary>
    Int32 _loadGeneration;
    CancellationTokenSource? _loadCancellation;
    /// <summary>
    /// Starts null, so the first request passes no type; after that it is set from each response.
    /// </summary>
    MiniGameType? _selectedType;
    LeaderboardPeriod _period = LeaderboardPeriod.AllTime;

    internal IReadOnlyList<MiniGameType> MiniGameTypes { get; private set; } = [];
    internal IReadOnlyList<MiniGameLeaderboardEntry> Entries { get; private set; } = [];
    internal Boolean IsLoading { get; private set; } = true;

    [Inject]
    private MiniGameReadOperations ReadOperations { get; set; } = null!;
    [Inject]
    private IToastService ToastService { get; set; } = null!;
    [Inject]
    private ILogger<Leaderboards> Logger { get; set; } = null!;

    /// <inheritdoc/>
    public void Dispose()
        {
        // Bumping the generation makes any load still awaiting its result treat that result as
        // stale.
        _ = Interlocked.Increment(ref _loadGeneration);
        CancellationTokenSource? cancellation = _loadCancellation;
        _loadCancellation = null;
        cancellation?.Cancel();
        cancellation?.Dispose();
        }

    /// <inheritdoc/>
    protected override async Task OnInitializedAsync()
        {
        await base.OnInitializedAsync();
        await LoadAsync();
        }

    /// <summary>
    /// Turns a period into the day window passed to the query, for example Last7Days gives 7, while
    /// AllTime falls through to null.
    /// </summary>
    private static Int32? GetDays(LeaderboardPeriod period)
        {
        return period switch
            {
            LeaderboardPeriod.Last7Days => 7,
            LeaderboardPeriod.Last30Days => 30,
            _ => null,
            };
        }

    private async Task SelectTypeAsync(MiniGameType miniGameType)
        {
        if (_selectedType != miniGameType)
            {
            _selectedType = miniGameType;
            await LoadAsync();
            }
        }

    private async Task OnPeriodChangedAsync(ChangeEventArgs args)
        {
        // Values that fail to parse, or that equal the current period, are ignored, so no reload
        // happens.
        if (Enum.TryParse(args.Value?.ToString(), out LeaderboardPeriod period) && period != _period)
            {
            _period = period;
            await LoadAsync();
            }
        }

    private async Task LoadAsync()
        {
        Int32 generation = Interlocked.Increment(ref _loadGeneration);
        CancellationTokenSource cancellation = new();
        // Swaps in the new source atomically, then cancels and disposes the previous one so the
        // earlier request stops.
        CancellationTokenSource? previousCancellation = Interlocked.Exchange(ref _loadCancellation, cancellation);
        if (previousCancellation is not null)
            {
            await previousCancellation.CancelAsync();
            previousCancellation.Dispose();
            }

        // Snapshots the selection so the request and the error log use the values from the start,
        // even if the fields change during the await.
        MiniGameType? miniGameType = _selectedType;
        LeaderboardPeriod period = _period;
        IsLoading = true;
        // Clears the old rows so the table does not show the previous selection while the new one
        // loads.
        Entries = Array.Empty<MiniGameLeaderboardEntry>();
        try
            {
            MiniGameLeaderboard leaderboard = await ReadOperations.LeaderboardAsync(miniGameType, GetDays(period), cancellation.Token);
            // A superseded load returns without touching any state, leaving the newer load to fill
            // it.
            if (cancellation.IsCancellationRequested || generation != Volatile.Read(ref _loadGeneration))
                {
                return;
                }

            MiniGameTypes = leaderboard.AvailableTypes;
            _selectedType = leaderboard.MiniGameType;
            Entries = leaderboard.Entries;
            }
        catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
            {
            // A newer load or the disposal of the page has superseded this request.
            }
        catch (Exception ex)
            {
            // Failures from a superseded load are dropped without a log entry or toast.
            if (generation == Volatile.Read(ref _loadGeneration))
                {
                this.Logger.LogError(ex, "Error loading the leaderboard of {MiniGameType}.", miniGameType);
                this.ToastService.ShowError(String.Format(Properties.Resources.UnexpectedErrorOccurred, ex.Message));
                }
            }
        finally
            {
            // Only the current load clears IsLoading, so a cancelled earlier load cannot end the
            // loading state of a newer one.
            if (!cancellation.IsCancellationRequested && generation == Volatile.Read(ref _loadGeneration))
                {
                IsLoading = false;
                }
            }
        }

    internal enum LeaderboardPeriod
        {
        AllTime = 0,
        Last30Days = 1,
        Last7Days = 2,
        }
    }
