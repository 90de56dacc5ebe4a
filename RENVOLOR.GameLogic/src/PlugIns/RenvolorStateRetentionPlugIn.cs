using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Archives data that only exists to serve a finished event — closed seasons, closed race periods and
/// fully-claimed reward rows — once it's past the configured retention window (days).
/// </summary>
[PlugIn]
[Display(Name = "RENVOLOR Player State Archival", Description = "Archives finished seasons/races and expired gift-code claims after N days.")]
[Guid("C4A7E219-8B35-4F1D-9E60-2A8D4C7F109B")]
public sealed class RenvolorStateRetentionPlugIn : IPeriodicTaskPlugIn, ISupportCustomConfiguration<RenvolorStateRetentionConfiguration>, ISupportDefaultCustomConfiguration
{
    private const string SectionKey = "stateRetention";

    public RenvolorStateRetentionConfiguration Configuration { get; set; } = null!;
    /// <summary>
    /// MinValue makes the first tick run the archive immediately. ForceStart resets to the same
    /// value so the next tick runs too.
    /// </summary>
    private DateTime _lastTickUtc = DateTime.MinValue;
    private static readonly System.Text.Json.JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    public static RenvolorStateRetentionMetadata ReadMetadata(string fileName)
    {
        var store = RenvolorStateStore.Open(fileName, legacySectionKey: null);
        // Returns empty metadata when no store resolves or the section is missing or unreadable.
        return store?.ReadSection<RenvolorStateRetentionMetadata>(SectionKey, JsonOptions) ?? new();
    }

    public object CreateDefaultConfig() => new RenvolorStateRetentionConfiguration();

    /// <summary>Forces a scrub on the next tick.</summary>
    public void ForceStart() => _lastTickUtc = DateTime.MinValue;

    /// <summary>Runs the archival at most every six hours.</summary>
    public ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var now = DateTime.UtcNow;
        // Six-hour throttle. The timestamp lives only in this instance, so a restart archives
        // again on the first tick.
        if (now - _lastTickUtc < TimeSpan.FromHours(6))
        {
            return ValueTask.CompletedTask;
        }

        _lastTickUtc = now;
        ArchiveNow(now);
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Deletes every finished season, every closed race period and every fully-claimed expired
    /// gift-code claim that ended before <c>utcNow</c> minus the configured retention window.
    /// </summary>
    /// <returns>Combined count of rows removed across all data families.</returns>
    public int ArchiveNow(DateTime utcNow)
    {
        var cfg = Configuration ?? new RenvolorStateRetentionConfiguration();
        // Values of zero or below are clamped to one day. With 0 configured and utcNow at noon,
        // rows that ended before noon the previous day are archived.
        int days = Math.Max(1, cfg.ArchiveFinishedDataAfterDays);
        var cutoff = utcNow.AddDays(-days);

        var store = RenvolorStateStore.Open(cfg.FileName, null);
        // Without a resolvable state file, every registered backend is archived.
        int totalArchived = store != null
            ? RenvolorPlayerStateRowStoreRegistry.GetBackend(store.FilePath).ArchiveExpired(cutoff)
            : RenvolorPlayerStateRowStoreRegistry.ArchiveAll(cutoff);
        // Metadata is recorded only when a store exists. TotalArchivedCount accumulates across
        // runs, while LastArchivedCount is overwritten.
        if (store != null)
        {
            var meta = store.ReadSection<RenvolorStateRetentionMetadata>(SectionKey, JsonOptions) ?? new();
            meta.LastArchivedAtUtc = utcNow;
            meta.LastArchivedCount = totalArchived;
            meta.TotalArchivedCount += totalArchived;
            store.WriteSection(SectionKey, meta, JsonOptions);
        }
        return totalArchived;
    }
}
