using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.DuplicateItems;

/// <summary>
/// Stops duplicated items circulating: items that share a serial number freeze until an administrator checks them, and each scan
/// records the clashes as cases.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.DuplicateItemsPlugIn_Name), Description = nameof(PlugInResources.DuplicateItemsPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("3C8E5A71-9D24-4F6B-A1E3-7B52C9D04F18")]
public sealed class DuplicateItemsPlugIn : IPeriodicTaskPlugIn, IPlayerStateChangedPlugIn, ISupportCustomConfiguration<DuplicateItemsConfiguration>, ISupportDefaultCustomConfiguration
{
    // The frozen serials: refreshed by the plug-in's periodic task (so a resolved case unfreezes within the refresh period) and by each scan.
    private static readonly TimeSpan FrozenRefresh = TimeSpan.FromSeconds(30);
    /// <summary>
    /// Static, so every plug-in instance shares one scan schedule. The first scan comes no sooner
    /// than two minutes after the type is first used.
    /// </summary>
    private static DateTime _nextScanUtc = DateTime.UtcNow.AddMinutes(2);
    /// <summary>
    /// Refresh and Scan always assign a whole new set and never mutate it, so IsFrozen reads either
    /// the old set or the new one.
    /// </summary>
    private static volatile HashSet<Guid> _frozen = [];
    private static volatile bool _freeze = true;
    /// <summary>
    /// 1 while a scan runs, 0 otherwise; changed only through Interlocked, so at most one scan runs
    /// at a time.
    /// </summary>
    private static int _scanning;

    /// <summary>Lets tests pause the periodic refresh of the frozen serials.</summary>
    internal static bool PausePeriodicRefresh { get; set; }

    /// <summary>Whether role APIs should refuse moving this item: a serial with an unresolved duplicate case.</summary>
    public static bool IsFrozen(RENVOLOR.DataModel.Entities.Item? item) => _freeze && item?.Serial is { } serial && _frozen.Contains(serial);

    /// <summary>Tells the holder why an item they tried to move is frozen. Returns whether it was: the one-liner role APIs put at their top.</summary>
    public static async ValueTask<bool> RefuseFrozenAsync(Player player, RENVOLOR.DataModel.Entities.Item? item)
    {
        if (!IsFrozen(item)) return false;

        // Only a "vi" culture gets the Vietnamese text; every other culture gets English.
        var vi = player.Culture.TwoLetterISOLanguageName == "vi";
        await player.ShowBlueMessageAsync(vi
            ? "Vật phẩm này đang bị đóng băng: máy chủ thấy một món khác cùng số serial (có thể là đồ nhân bản). Quản trị viên sẽ kiểm tra; trong lúc đó không thể giao dịch, bán, vứt, cất rương, rao bán hay ép."
            : "This item is frozen: the server found another item with the same serial (a possible duplicate). An administrator will check it; meanwhile it can't be traded, sold, dropped, stored, listed or mixed.").ConfigureAwait(false);
        return true;
    }

    /// <summary>Reloads the frozen serials from the registry file.</summary>
    public static void Refresh(string fileName, bool freeze = true)
    {
        // The flag is set before the file is read, so if Open or Read throws, the new flag applies
        // to the previous set.
        _freeze = freeze;
        var store = DuplicateItemsStore.Open(fileName);
        _frozen = store.Read(DuplicateItemsEngine.FrozenSerials);
    }

    /// <summary>
    /// Per instance, unlike the scan schedule. MinValue makes the first task call refresh at once.
    /// </summary>
    private DateTime _nextRefreshUtc = DateTime.MinValue;


    public DuplicateItemsConfiguration? Configuration { get; set; }

    public object? CreateDefaultConfig() => new DuplicateItemsConfiguration();

    public ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var cfg = Configuration ?? new DuplicateItemsConfiguration();
        var now = DateTime.UtcNow;

        // The frozen serials, so a resolved case unfreezes within the refresh period (and a config change takes effect).
        if (now >= _nextRefreshUtc && !PausePeriodicRefresh) {
            // Scheduled before the read, so an unreadable file is retried every 30 seconds rather
            // than on every tick.
            _nextRefreshUtc = now + FrozenRefresh;
            try {
                Refresh(cfg.FileName, cfg.FreezeDuplicates);
            }
            catch (Exception ex) {
                gameContext.LoggerFactory.CreateLogger<DuplicateItemsPlugIn>().LogWarning(ex, "Duplicate check: the frozen items couldn't be read.");
            }
        }

        // The exchange comes last, so the flag is taken only when a scan will really start. If a
        // scan is still running, _nextScanUtc stays put and each tick tries again.
        if (now < _nextScanUtc || RENVOLOR.Persistence.ItemSerials.Database is not { } database || Interlocked.Exchange(ref _scanning, 1) == 1)
            return ValueTask.CompletedTask;

        // The interval has a floor of five minutes: ScanIntervalMinutes = 1 still waits 5 minutes.
        _nextScanUtc = now.AddMinutes(Math.Max(5, cfg.ScanIntervalMinutes));
        var logger = gameContext.LoggerFactory.CreateLogger<DuplicateItemsPlugIn>();
        // The scan runs off the task's thread, so ExecuteTaskAsync returns without waiting for the
        // database.
        _ = Task.Run(() => {
            try {
                Scan(database, cfg.FileName, logger);
            }
            catch (Exception ex) {
                logger.LogError(ex, "Duplicate check: the scan failed.");
            }
            finally {
                // Cleared in finally, so a failed scan doesn't block every later one.
                Interlocked.Exchange(ref _scanning, 0);
            }
        });
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// The next task call starts a scan, unless one is running or no database is set.
    /// </summary>
    public void ForceStart() => _nextScanUtc = DateTime.UtcNow;

    /// <summary>The scan itself: assigns missing serials, finds the clashes, records them.</summary>
    public static IReadOnlyList<DuplicateItemCase> Scan(RENVOLOR.Persistence.IItemSerialDatabase database, string fileName, Microsoft.Extensions.Logging.ILogger logger)
    {
        ArgumentNullException.ThrowIfNull(database);
        var given = database.AssignMissing();
        var rows = database.FindDuplicates();

        var store = DuplicateItemsStore.Open(fileName);
        // Recording and the serial count happen in one lock. Changed is always true, so every scan
        // rewrites the section, even with no clashes.
        var touched = store.Mutate(data => {
            var found = DuplicateItemsEngine.Record(data, rows, DateTime.UtcNow);
            data.LastScanSerialsGiven = given;
            return (true, found);
        });
        // Reloaded here so new cases freeze at once instead of waiting up to the refresh period;
        // the freeze flag is left as it was.
        _frozen = store.Read(DuplicateItemsEngine.FrozenSerials);

        if (given > 0) logger.LogInformation("Duplicate check: {Count} items got their serial.", given);
        // Only newly created cases are logged. Items[0] always exists because a case is recorded
        // only with at least two items.
        foreach (var c in touched)
            logger.LogWarning("Duplicate check: {Count} items share the serial {Serial} ({Item}): {Owners}. They're frozen until an administrator decides (admin panel, Duplicate items).",
                c.Items.Count, c.Serial, c.Items[0].ItemName, string.Join(", ", c.Items.Select(i => $"{i.AccountLogin}/{i.CharacterName} {i.Place}")));
        return touched;
    }


    /// <summary>The owner entered the world: every item of theirs in the inventory or vault that's still without a serial gets one.</summary>
    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Only the transition into EnteredWorld stamps serials; other state changes do nothing.
        if (currentState == PlayerState.EnteredWorld) {
            GiveSerials(player.Inventory?.Items);
            GiveSerials(player.Vault?.Items);
        }
        return ValueTask.CompletedTask;
    }

    /// <summary>Gives a serial to every item that doesn't have one; how many it stamped.</summary>
    internal static int GiveSerials(IEnumerable<RENVOLOR.DataModel.Entities.Item>? items)
    {
        var given = 0;
        foreach (var item in items ?? []) {
            // Existing serials are never overwritten, and the count covers only items stamped now.
            if (item.Serial is not null) continue;
            item.EnsureSerial();
            given++;
        }
        return given;
    }
}
