using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>Periodic notices to every player for the arena battles (outside arena mode only): ten minutes ahead (of the sign-up close for guild wars) and at kick-off.</summary>
[PlugIn]
[Display(Name = "ArenaScheduleNoticesPlugIn_Name", Description = "ArenaScheduleNoticesPlugIn_Description", ResourceType = typeof(PlugInResources))]
[Guid("C5A1E923-4F7B-4D86-9E2A-61B3D0F8A7C4")]
public sealed class ArenaScheduleNoticesPlugIn : IPeriodicTaskPlugIn
{
    /// <summary>
    /// Keys are kind|start|state, and the byte value is unused. TryAdd makes each warning and each
    /// kick-off notice go out once per start.
    /// </summary>
    private readonly ConcurrentDictionary<string, byte> _sent = new();
    private DateTime _nextUtc;

    /// <summary>How far ahead of kick-off the notice goes out.</summary>
    public static readonly TimeSpan NoticeBefore = TimeSpan.FromMinutes(10);

    /// <summary>How far ahead of kick-off the guild-war sign-up closes, as the notice text states.</summary>
    private static readonly TimeSpan SignUpCloseBefore = TimeSpan.FromMinutes(10);

    /// <inheritdoc/>
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var now = DateTime.UtcNow;
        // No notices in arena mode. Polls are throttled to one pass per 20 seconds however often
        // the task runs.
        if (ArenaRules.Active || now < _nextUtc) return;
        // Set before the work, so a pass that throws still waits 20 seconds before retrying.
        _nextUtc = now.AddSeconds(20);
        foreach (var entry in Schedules())
        {
            if (entry.NextStartUtc is not { } start) continue;
            // The two-minute kick-off window spans several 20-second polls; the sent key keeps it
            // to one notice.
            var starts = now >= start && now < start + TimeSpan.FromMinutes(2);
            var lead = entry.Kind == "royale" ? NoticeBefore : NoticeBefore + SignUpCloseBefore;
            var warns = now >= start - lead && now < start;
            if (!starts && !warns) continue;
            // Including the state in the key lets the warning and the kick-off notice for the same
            // start each send once.
            if (!_sent.TryAdd($"{entry.Kind}|{start:o}|{starts}", 0)) continue;
            var (en, vi) = NoticeOf(entry, starts);
            // The player list is read per notice, so players online at that moment get it.
            var players = await gameContext.GetPlayersAsync().ConfigureAwait(false);
            foreach (var player in players)
            {
                await player.ShowBlueMessageAsync(string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase) ? vi : en).ConfigureAwait(false);
            }
        }
    }

    /// <summary>Makes the next poll check the schedule right away (ops/tests).</summary>
    public void ForceStart() => _nextUtc = DateTime.MinValue;

    // Serve the shared cached read for up to 30 seconds instead of a query per call.
    private static readonly object CacheGate = new();
    private static IReadOnlyList<ArenaScheduleEntry> _cache = Array.Empty<ArenaScheduleEntry>();
    private static DateTime _cacheReadUtc = DateTime.MinValue;

    /// <summary>The configured schedules, served from a 30-second cached read off the <see cref="ArenaShared"/> store (empty with the store off or failing).</summary>
    /// <returns>the schedules.</returns>
    public static IReadOnlyList<ArenaScheduleEntry> Schedules()
    {
        lock (CacheGate)
        {
            // The read time is stamped before the read, so a failing store is also retried only
            // after 30 seconds.
            if (DateTime.UtcNow - _cacheReadUtc < TimeSpan.FromSeconds(30)) return _cache;
            _cacheReadUtc = DateTime.UtcNow;
            try
            {
                // With no store configured, the schedule list is empty.
                _cache = ArenaShared.Current?.Schedules() ?? Array.Empty<ArenaScheduleEntry>();
            }
            catch (Exception)
            {
                // The store is down: serve no schedules until the next read.
                _cache = Array.Empty<ArenaScheduleEntry>();
            }
            return _cache;
        }
    }

    /// <summary>The notice text of a schedule entry, either language, by kind and state.</summary>
    /// <param name="entry">the entry.</param>
    /// <param name="starting">true at kick-off, false for the advance notice.</param>
    /// <returns>the text pair.</returns>
    public static (string En, string Vi) NoticeOf(ArenaScheduleEntry entry, bool starting)
    {
        ArgumentNullException.ThrowIfNull(entry);
        // The time is shown in Sydney local time as invariant HH:mm, or "?" when the entry has no
        // next start.
        var time = entry.NextStartUtc is { } utc ? TimeZoneInfo.ConvertTimeFromUtc(utc, ArenaRanking.SydneyTime).ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) : "?";
        // The kind match is case-sensitive, and any kind other than "royale" gets the guild-war
        // texts.
        return (entry.Kind, starting) switch
        {
            ("royale", false) => ($"[Arena] Battle royale at {time} (Sydney) on Lorencia: the sign-up opens 5 minutes before. Go to the Arena with Alt+A or the Arena Herald.",
                                  $"[Đấu trường] Đấu sinh tồn lúc {time} (giờ Sydney) ở Lorencia: đăng ký mở trước 5 phút. Tới Đấu trường bằng Alt+A hoặc Sứ giả Đấu trường."),
            ("royale", true) => ("[Arena] The battle royale starts now.", "[Đấu trường] Đấu sinh tồn bắt đầu."),
            ("guildwar", false) => ($"[Arena] Guild war at {time} (Sydney) on the Valley of Loren: guild members, sign up in the Arena before the sign-up closes (10 minutes before). Alt+A or the Arena Herald takes you there.",
                                    $"[Đấu trường] Bang chiến lúc {time} (giờ Sydney) ở Thung lũng Loren: thành viên bang hãy đăng ký trong Đấu trường trước khi đóng (10 phút trước giờ). Alt+A hoặc Sứ giả Đấu trường đưa bạn tới."),
            _ => ("[Arena] The guild war starts now.", "[Đấu trường] Bang chiến bắt đầu."),
        };
    }
}
